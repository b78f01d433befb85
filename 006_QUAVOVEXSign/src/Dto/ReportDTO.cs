/*
 * Serializable holder for seven string properties, all null until set, with no logic of its own.
 */
using System;

namespace QUAVOVEX.Sign.Dto;

[Serializable]
public class ReportDTO
{
    public string from_date { get; set; }

    public string to_date { get; set; }

    public string patid { get; set; }

    public string dept { get; set; }

    public string ward { get; set; }

    public string patname { get; set; }

    public string docname { get; set; }

    public ReportDTO() { }
}
