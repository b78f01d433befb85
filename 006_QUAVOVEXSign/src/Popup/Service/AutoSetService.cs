/*
 * Keeps a list of Title and Order pairs in memory and mirrors it to autoset\autoset.txt under the
 * startup folder. The constructor creates the folder and an empty file when they are missing, then
 * loads the list. Add, Delete and SetAutoSet change the in-memory list and then rewrite the whole
 * file through Update. The file holds one run of comma-separated title:order items. Read, Update
 * and CheckFile show a message box instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace QUAVOVEX.Sign.Popup.Service;

public class AutoSetService
{
    private readonly string _filePath = System.Windows.Forms.Application.StartupPath + @"\autoset\autoset.txt";

    // AutoSet 리스트
    private List<AutoSet> _autoSetList = new List<AutoSet>();

    // Property for AutoSetList
    public List<AutoSet> AutoSetList => _autoSetList;

    public AutoSetService()
    {
        // CheckFile must run first, because Read shows a message and returns null when the file is
        // missing.
        CheckFile();
        Read();
    }

    /// <summary>
    /// Uses a case-sensitive substring match on either field, so an empty searchValue matches every
    /// entry. The result is a new list holding the same AutoSet objects.
    /// </summary>
    public List<AutoSet> Search(string searchValue)
    {
        return _autoSetList.Where(autoSet => autoSet.Title.Contains(searchValue) || autoSet.Order.Contains(searchValue)).ToList();
    }

    /// <summary>
    /// Replaces the stored list with the file's contents and returns that same list object.
    /// Example: "A:x,B:y" gives (A, x) and (B, y), and a blank file gives an empty list.
    /// </summary>
    public List<AutoSet> Read()
    {
        try
        {
            if (File.Exists(_filePath))
            {
                _autoSetList.Clear();
                string content = File.ReadAllText(_filePath);
                if (!string.IsNullOrWhiteSpace(content))
                {
                    string[] items = content.Split(',');
                    foreach (var item in items)
                    {
                        // Each item must contain ':', or parts[1] throws and the catch returns
                        // null with the entries read so far still stored. Text after a second ':'
                        // is dropped.
                        string[] parts = item.Split(':');
                        string title = parts[0];
                        string order = parts[1];
                        _autoSetList.Add(new AutoSet(title, order));
                    }
                }
                return _autoSetList;
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("파일이 존재하지 않습니다.");
                return null;
            }
        }
        catch (Exception ex)
        {
            System.Windows.Forms.MessageBox.Show($"파일 읽기 중 오류가 발생했습니다: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// Overwrites the file with the given list, not the stored one. A missing file is not
    /// recreated: the write is skipped with a message.
    /// </summary>
    public void Update(List<AutoSet> autoSetList)
    {
        try
        {
            if (File.Exists(_filePath))
            {
                List<string> lines = new List<string>();
                foreach (var autoSet in autoSetList)
                {
                    // Read splits on ',' and ':', so values containing either character do not
                    // read back unchanged.
                    lines.Add($"{autoSet.Title}:{autoSet.Order}");
                }
                using (StreamWriter sw = new StreamWriter(_filePath))
                {
                    sw.Write(string.Join(",", lines));
                }
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("파일이 존재하지 않습니다.");
            }
        }
        catch (Exception ex)
        {
            System.Windows.Forms.MessageBox.Show($"항목 수정 중 오류가 발생했습니다: {ex.Message}");
        }
    }

    /// <summary>
    /// The entry must be present: the first one equal in Title and Order is removed before the file
    /// is rewritten.
    /// </summary>
    public void Delete(AutoSet autoSet)
    {
        int index = _autoSetList.FindIndex(a => a.Title == autoSet.Title && a.Order == autoSet.Order);
        _autoSetList.RemoveAt(index);

        Update(_autoSetList);
    }

    public void Add(AutoSet autoSet)
    {
        _autoSetList.Add(autoSet);
        Update(_autoSetList);
    }

    /// <summary>
    /// Returns the stored object equal in Title and Order to the argument, or null when none
    /// matches.
    /// </summary>
    public AutoSet GetAutoSet(AutoSet autoSet)
    {
        return _autoSetList.FirstOrDefault(a => a.Title == autoSet.Title && a.Order == autoSet.Order);
    }

    /// <summary>
    /// Replaces the first matching entry and rewrites the file; an unmatched autoSet leaves both
    /// unchanged.
    /// </summary>
    public void SetAutoSet(AutoSet autoSet, AutoSet newAutoSet)
    {
        var index = _autoSetList.FindIndex(a => a.Title == autoSet.Title && a.Order == autoSet.Order);
        if (index < 0) return;
        _autoSetList[index] = newAutoSet;

        Update(_autoSetList);
    }

    /// <summary>
    /// 파일 존재 확인. 디렉토리나 파일이 없으면 생성하는 메서드.
    /// </summary>
    private void CheckFile()
    {
        try
        {
            // 디렉토리가 없으면 생성
            var directoryPath = Path.GetDirectoryName(_filePath);
            if (!Directory.Exists(directoryPath))
            {
                Directory.CreateDirectory(directoryPath);
            }

            // 파일이 없으면 생성
            if (!File.Exists(_filePath))
            {
                // File.Create returns an open stream, and disposing it at once releases the file
                // so Read and Update can open it.
                using (File.Create(_filePath)) { }
            }
        }
        catch (Exception ex)
        {
            System.Windows.Forms.MessageBox.Show($"파일 또는 디렉토리 생성 중 오류가 발생했습니다: {ex.Message}");
        }
    }
}
