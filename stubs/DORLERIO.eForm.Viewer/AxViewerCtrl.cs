// Plain stand-in for the e-form viewer ActiveX control DORLERIO.eForm.Viewer.AxViewerCtrl (a form
// renderer, not rebuilt). It keeps the fos it was opened with and the forms in it, walks them by
// open-sequence, and keeps the open form's data as a <document> whose <control id value> entries
// are the fos parameters (global, then the form's own). A form whose path is a local file opens
// that file's <document> (a temp save written from GetTempSaveForm). Pages: the form's
// page-count attribute, else its document's, else 1. SaveImageFile writes <name>_<n>.jpg per page
// (n from 0), a white page naming the form and the page. CheckRequiredInput is false while a
// parameter marked required='true' is empty. Run options (the host's settings: dual-viewer monitor,
// zoom, pen) are kept as given.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;

namespace DORLERIO.eForm.Viewer
{
    public delegate void OnErrorEventHandler(string errorCode, string errorMessage);
    public delegate void OnProcessEventHandler(string eventCode, string value);

    public class AxViewerCtrl : UserControl
    {
        public event OnErrorEventHandler OnError;
        public event OnProcessEventHandler OnProcess;

        XDocument fos;
        List<XElement> forms = new List<XElement>();
        int current = -1;
        XElement document;
        public readonly Dictionary<string, string> RunOptions = new Dictionary<string, string>();

        public void SetRunOption(string name, string value)
        {
            RunOptions[name] = value;
        }

        public void OpenFos(string fosXml)
        {
            ReInitializeViewer();
            try
            {
                fos = XDocument.Parse(fosXml);
                forms = fos.Descendants("form").OrderBy(f => Number(f.Attribute("open-sequence"), 0)).ToList();
                if (forms.Count > 0)
                    Open(0);
            }
            catch (Exception ex)
            {
                ReInitializeViewer();
                OnError?.Invoke("OPEN_FOS_FAIL", ex.Message);
            }
        }

        void Open(int index)
        {
            XElement form = forms[index];
            string path = (string)form.Attribute("path") ?? "";
            if (path != "" && File.Exists(path))
            {
                document = XDocument.Parse(File.ReadAllText(path)).Root;
            }
            else
            {
                string parameter = (string)form.Descendants("post-param").FirstOrDefault(p => (string)p.Attribute("key") == "parameter") ?? "";
                document = new XElement("document",
                    new XAttribute("description", ""),
                    new XAttribute("id", Regex.Match(parameter, "\"formId\":\"([^\"]*)\"").Groups[1].Value),
                    new XAttribute("name", (string)form.Attribute("name") ?? ""),
                    new XAttribute("version", Regex.Match(parameter, "\"formVersion\":\"([^\"]*)\"").Groups[1].Value),
                    new XAttribute("designer-version", "2.5"));
            }
            var parameters = fos.Root.Elements("global").Elements("parameters").Elements("param").Concat(form.Elements("parameters").Elements("param"));
            foreach (XElement param in parameters)
            {
                string key = (string)param.Attribute("key") ?? "";
                XElement control = document.Elements("control").FirstOrDefault(c => (string)c.Attribute("id") == key);
                if (control == null)
                    document.Add(control = new XElement("control", new XAttribute("id", key)));
                control.SetAttributeValue("value", param.Value);
                if (string.Equals((string)param.Attribute("required"), "true", StringComparison.OrdinalIgnoreCase))
                    control.SetAttributeValue("required", "True");
            }
            current = index;
            Invalidate();
        }

        static int Number(XAttribute attribute, int fallback)
        {
            int n;
            return attribute != null && int.TryParse(attribute.Value, out n) ? n : fallback;
        }

        public int GetTotalForms()
        {
            return forms.Count;
        }

        public int GetOpenSequence()
        {
            return current;
        }

        public void OpenNextForm()
        {
            if (current + 1 < forms.Count)
                Open(current + 1);
        }

        public string GetFormName()
        {
            return current < 0 ? "" : (string)forms[current].Attribute("name") ?? "";
        }

        public int GetTotalPageCount()
        {
            return current < 0 ? 0 : Number(forms[current].Attribute("page-count"), Number(document.Attribute("page-count"), 1));
        }

        public string GetTempSaveForm()
        {
            return current < 0 ? "" : "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + document;
        }

        public string GetDataXml()
        {
            return current < 0 ? "GET_DATA_XML_FAIL" : GetTempSaveForm();
        }

        public bool CheckRequiredInput(bool showMessage)
        {
            return current < 0 || !document.Elements("control").Any(c => (string)c.Attribute("required") == "True" && (string)c.Attribute("value") == "");
        }

        public void SaveImageFile(string name, string directory, float dpi, long quality, bool flag)
        {
            if (current < 0)
                return;
            ImageCodecInfo jpeg = ImageCodecInfo.GetImageEncoders().First(c => c.FormatID == ImageFormat.Jpeg.Guid);
            var encoderParameters = new EncoderParameters(1);
            encoderParameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, quality);
            int pages = GetTotalPageCount();
            try
            {
                for (int n = 0; n < pages; n++)
                {
                    // an A4 page at the given resolution
                    using (var page = new Bitmap((int)(8.27f * dpi), (int)(11.69f * dpi)))
                    using (Graphics g = Graphics.FromImage(page))
                    using (var font = new Font(FontFamily.GenericSansSerif, 12f))
                    {
                        page.SetResolution(dpi, dpi);
                        g.Clear(Color.White);
                        g.DrawString((string)document.Attribute("name") + "\r\n" + (n + 1) + " / " + pages, font, Brushes.Black, dpi / 2, dpi / 2);
                        // through a FileStream: libgdiplus opens a path itself, past MONO_IOMAP's mapping of the host's \ paths
                        using (FileStream file = File.Create(Path.Combine(directory, name + "_" + n + ".jpg")))
                            page.Save(file, jpeg, encoderParameters);
                    }
                }
            }
            catch (Exception ex)
            {
                OnError?.Invoke("SAVE_FAIL", ex.Message);
            }
        }

        public void ReInitializeViewer()
        {
            fos = null;
            forms = new List<XElement>();
            current = -1;
            document = null;
            Invalidate();
        }

        public void OpenDualViewer()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (current >= 0)
                e.Graphics.DrawString((string)document.Attribute("name") + " (" + GetTotalPageCount() + ")", Font, Brushes.Black, 8, 8);
        }
    }
}
