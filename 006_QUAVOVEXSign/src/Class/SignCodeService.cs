/*
 * Loads signcodes.xml from the application folder into a static map. Each SignCode element's code
 * attribute maps to the trimmed text of its Sign child elements, and lookups are answered from
 * that map. LoadSignDataFromFile must run before GetSignListBySignCode returns anything, and
 * unknown codes give a new empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace QUAVOVEX.Sign.Class
{
    public class SignCodeService
    {
        //sign코드를 찾기위한 Dictionary
        private static Dictionary<string, List<string>> _signDictionary = new Dictionary<string, List<string>>();

        // XML 파일 경로
        private static readonly string _signDataPath = Application.StartupPath + "\\signcodes.xml";


        public static void LoadSignDataFromFile()
        {
            // 기존 데이터 초기화
            _signDictionary.Clear();

            // The map was already cleared above, so a missing file leaves it empty while the
            // exception propagates.
            if (!File.Exists(_signDataPath))
            {
                throw new FileNotFoundException("signcodes.xml 파일을 찾을 수 없습니다.", _signDataPath);
            }

            XmlDocument doc = new XmlDocument();
            doc.Load(_signDataPath);

            var nodes = doc.SelectNodes("//SignCode"); // XPath 사용
            if (nodes != null)
            {
                foreach (XmlNode node in nodes)
                {
                    // `Attributes`가 null일 가능성을 처리합니다.
                    if (node.Attributes != null)
                    {
                        // A SignCode element without a code attribute makes the indexer return
                        // null, and .Value then throws. A repeated code replaces the earlier list.
                        string code = node.Attributes["code"].Value;
                        List<string> signTitles = new List<string>();

                        foreach (XmlNode signNode in node.ChildNodes)
                        {
                            if (signNode.Name == "Sign")
                            {
                                signTitles.Add(signNode.InnerText.Trim());
                            }
                        }

                        _signDictionary[code] = signTitles;
                    }
                    
                }
            }
        }

        public static List<string> GetSignListBySignCode(string signCode)
        {
            if (_signDictionary.TryGetValue(signCode, out var signList))
            {
                // Returns the stored list itself, so changes a caller makes show up in later
                // lookups.
                return signList;
            }
            else
            {
                // 빈 리스트 반환
                return new List<string>();
            }
        }
    }
}
