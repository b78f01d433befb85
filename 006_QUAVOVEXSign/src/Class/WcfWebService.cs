/*
 * Builds an initSetting snapshot of startup data and starts a REST-style WCF host for Service, on
 * port 80 of the address from Common.IPCheck. initdata is filled from the shared config dictionary
 * in a fixed order. Department codes, ward codes and the bottom lists come from MainViewer, and
 * each list grid's column names and visibility are flattened into dash-joined strings. The config
 * dictionary and MainViewer must be populated before WcfWebService_Start runs, and
 * WcfWebService_Stop needs the host created by Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Data;
using System.Data.Common;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.ServiceModel.Description;
using System.ServiceModel.Configuration;
using System.Security.Authentication;
using System.Data.SqlTypes;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.Net.Http.Headers;
using Oracle.ManagedDataAccess.Client;

namespace QUAVOVEX.Sign.Class
{
    public class WcfWebService
    {
        WebServiceHost host = null;

        public initSetting init_set = null;
        public void WcfWebService_Start()
        {
            init_set = new initSetting();

            init_set.initdata = new List<codename>();
            init_set.deptcode = new List<codename>();
            init_set.wardcode = new List<codename>();
            init_set.middlelist_o = new listcolumnVisible();
            init_set.middlelist_i = new listcolumnVisible();
            init_set.middlelist_e = new listcolumnVisible();
            init_set.middlelist_t = new listcolumnVisible();
            init_set.middlelist_s = new listcolumnVisible();
            init_set.bottomlist = new List<codename>();
            init_set.androidBottomlist = new List<codename>();
            

            codename tempc = new codename();

            var item = new KeyValuePair<string, string>();

            // FirstOrDefault takes the first key containing SERVER_IP_1 in dictionary order. If
            // none exists it yields a pair with null key and value, which is still added. These
            // two entries always lead initdata.
            item = Global.configData.dic_configData.Where(x => x.Key.Contains("SERVER_IP_1")).FirstOrDefault();
            tempc.code = item.Key;
            tempc.name = item.Value;
            init_set.initdata.Add(tempc);

            tempc = new codename();
            item = Global.configData.dic_configData.Where(x => x.Key.Contains("SERVER_IP_2")).FirstOrDefault();
            tempc.code = item.Key;
            tempc.name = item.Value;
            init_set.initdata.Add(tempc);


            // Separate passes keep entries grouped by substring in initdata (HOS_SIGN_, then
            // HOS_TXT_, then HOS_ADMIN_). Within a group, entries follow the dictionary's
            // enumeration order.
            foreach (var tempc2 in Global.configData.dic_configData)
            {
                if (tempc2.Key.Contains("HOS_SIGN_"))
                {
                    tempc = new codename();
                    tempc.code = tempc2.Key;
                    tempc.name = tempc2.Value;
                    init_set.initdata.Add(tempc);
                }
            }

            foreach (var tempc2 in Global.configData.dic_configData)
            {
                if (tempc2.Key.Contains("HOS_TXT_"))
                {
                    tempc = new codename();
                    tempc.code = tempc2.Key;
                    tempc.name = tempc2.Value;
                    init_set.initdata.Add(tempc);
                }
            }

            foreach (var tempc2 in Global.configData.dic_configData)
            {
                if (tempc2.Key.Contains("HOS_ADMIN_"))
                {
                    tempc = new codename();
                    tempc.code = tempc2.Key;
                    tempc.name = tempc2.Value;
                    init_set.initdata.Add(tempc);
                }
            }

            foreach (var tempc2 in Global.configData.dic_configData)
            {
                if (tempc2.Key.Contains("TEMP_SHARE_SERVER_IP"))
                {
                    tempc = new codename();
                    tempc.code = tempc2.Key;
                    tempc.name = tempc2.Value;
                    init_set.initdata.Add(tempc);
                }
                // These checks are independent, so a key such as STANDALONE_EMR or STANDALONE_PATH
                // also contains STANDALONE and is added twice.
                if (tempc2.Key.Contains("STANDALONE"))
                {
                    tempc = new codename();
                    tempc.code = tempc2.Key;
                    tempc.name = tempc2.Value;
                    init_set.initdata.Add(tempc);
                }
                if (tempc2.Key.Contains("STANDALONE_EMR"))
                {
                    tempc = new codename();
                    tempc.code = tempc2.Key;
                    tempc.name = tempc2.Value;
                    init_set.initdata.Add(tempc);
                }
                if (tempc2.Key.Contains("STANDALONE_PATH"))
                {
                    tempc = new codename();
                    tempc.code = tempc2.Key;
                    tempc.name = tempc2.Value;
                    init_set.initdata.Add(tempc);
                }
            }

            InitCondition(init_set.deptcode, MainViewer.deptcode);
            InitCondition(init_set.wardcode, MainViewer.wardcode);

            InitColumn(init_set.middlelist_o, MainViewer.m_dgv_out);
            InitColumn(init_set.middlelist_i, MainViewer.m_dgv_in);
            InitColumn(init_set.middlelist_e, MainViewer.m_dgv_emergency);
            InitColumn(init_set.middlelist_t, MainViewer.m_dgv_t);
            InitColumn(init_set.middlelist_s, MainViewer.m_dgv_complete_doc);

            // The bottom lists are copied sorted by name, so the service sees them in an order
            // that does not depend on MainViewer's.
            init_set.bottomlist = MainViewer.bottomlist.OrderBy(x => x.name).ToList();     
            init_set.androidBottomlist = MainViewer.androidBottomlist.OrderBy(x => x.name).ToList();       


            // A host is built only the first time or after it has closed. An aborted host ends in
            // Closed, so calling Start again retries a failed open. Calls while the host is open
            // only refresh init_set.
            if (host == null || host.State == CommunicationState.Closed)
            {
                // On Windows, listening on port 80 under /jaitsign/ needs administrator rights or
                // a matching HTTP URL reservation.
                host = new WebServiceHost(typeof(Service), new Uri[] { new Uri("http://" + Common.IPCheck + ":" + 80 + "/jaitsign/") });
                try
                {
                    WebHttpBinding httpbind = new WebHttpBinding();
                    // Five-minute timeouts and int.MaxValue size quotas let large request and
                    // response bodies through. MaxDepth 32 still limits nesting.
                    httpbind.OpenTimeout = new TimeSpan(0, 5, 0);
                    httpbind.CloseTimeout = new TimeSpan(0, 5, 0);
                    httpbind.SendTimeout = new TimeSpan(0, 5, 0);
                    httpbind.ReceiveTimeout = new TimeSpan(0, 5, 0);

                    httpbind.MaxReceivedMessageSize = int.MaxValue;
                    httpbind.ReaderQuotas.MaxDepth = 32;
                    httpbind.ReaderQuotas.MaxStringContentLength = int.MaxValue;
                    httpbind.ReaderQuotas.MaxArrayLength = int.MaxValue;
                    httpbind.ReaderQuotas.MaxBytesPerRead = 4096;
                    httpbind.ReaderQuotas.MaxNameTableCharCount = int.MaxValue;

                    httpbind.BypassProxyOnLocal = false;
                    httpbind.UseDefaultWebProxy = true;

                    var endpoint = host.AddServiceEndpoint(typeof(IService), httpbind, "");
                    // The Mono.Runtime type resolves only on Mono. There, a raw content-type
                    // mapper and the wrapped JSON behavior are added to the endpoint.
                    if (Type.GetType("Mono.Runtime") != null)
                    {
                        httpbind.ContentTypeMapper = new WrappedJsonWebHttpBehavior.RawContentTypeMapper();
                        endpoint.Behaviors.Add(new WrappedJsonWebHttpBehavior());
                    }
                    var throttleBehavior = new ServiceThrottlingBehavior { MaxConcurrentCalls = 500, MaxConcurrentInstances = int.MaxValue, MaxConcurrentSessions = 500 };

                    // Any existing throttling behavior is removed first, because adding a second
                    // behavior of the same type to this collection throws.
                    var thisThrottleBehavior = host.Description.Behaviors.Find<ServiceThrottlingBehavior>();
                    if (thisThrottleBehavior != null) host.Description.Behaviors.Remove(thisThrottleBehavior);

                    host.Description.Behaviors.Add(throttleBehavior);

                    // Open runs on the thread pool so Start returns at once. A
                    // CommunicationException there aborts the host, and the outer catch covers
                    // only the setup before this point.
                    var openHost = host;
                    Task.Run(() =>
                    {
                        try
                        {
                            openHost.Open();
                        }
                        catch (CommunicationException e)
                        {
                            Console.WriteLine("An exception occurred: {0}", e.Message);
                            openHost.Abort();
                        }
                    });
                }
                catch (CommunicationException e)
                {
                    Console.WriteLine("An exception occurred: {0}", e.Message);
                    host.Abort();
                }
            }


        }

        /// <summary>
        /// Puts a leading entry with an empty code ahead of the real codes, then copies every
        /// dictionary entry in enumeration order.
        /// </summary>
        private void InitCondition(List<codename> temp, Dictionary<string, string> diccode)
        {
            codename item = new codename();
            item.code = ""; item.name = "전체"; temp.Add(item);
            foreach (var entry in diccode)
            {
                item = new codename();
                item.code = entry.Key;
                item.name = entry.Value;
                temp.Add(item);
            }
        }

        private void InitColumn(listcolumnVisible temp, DataGridView dgv)
        {
            foreach (var item in dgv.Columns)
            {
                // Type names are matched exactly. Check-box columns are skipped, and any other
                // type, including a subclass of the text-box column, shows an error and returns
                // with the strings only partly built.
                if (item.GetType().ToString() == "System.Windows.Forms.DataGridViewCheckBoxColumn")
                {
                    
                }
                else if (item.GetType().ToString() == "System.Windows.Forms.DataGridViewTextBoxColumn")
                {   
                    // In m_dgv_t, a column with this name is reported as hidden unless
                    // SERVER_SET|USER equals one specific value.
                    if (MainViewer.m_dgv_t == dgv && (item as DataGridViewTextBoxColumn).Name.ToString() == "진료과" && Global.configData.dic_configData["SERVER_SET|USER"] != "cst74")
                    {
                        temp.visible += "0";
                        temp.visible += "-";
                    }
                    else
                    {
                        temp.visible += (item as DataGridViewTextBoxColumn).Visible.ToString().ToLower() == "true" ? "1" : "0";
                        temp.visible += "-";
                    }
                }
                else
                {
                    try
                    {
                        throw new Exception("webservice세팅 도중 리스트 컬럼처리 에러");
                    }
                    catch (Exception ex) { Global.mainform.MainViewer_MessageBox(ex.Message); return; }
                }
            }

            // Strips the trailing dash, so visible, hidden, visible gives 1-0-1- and then 1-0-1.
            // At least one text-box column is needed, otherwise this Remove throws.
            temp.visible = temp.visible.Remove(temp.visible.Length - 1);

            foreach (var item in dgv.Columns)
            {
                if (item.GetType().ToString() == "System.Windows.Forms.DataGridViewCheckBoxColumn")
                {
                    
                }
                else if (item.GetType().ToString() == "System.Windows.Forms.DataGridViewTextBoxColumn")
                {
                    // colstr lists names in the same order and with the same skipping as visible,
                    // so the n-th flag belongs to the n-th name.
                    temp.colstr += (item as DataGridViewTextBoxColumn).Name.ToString();
                    temp.colstr += "-";
                }
                else
                {
                    try
                    {
                        throw new Exception("webservice세팅 도중 리스트 컬럼처리 에러");
                    }
                    catch (Exception ex) { Global.mainform.MainViewer_MessageBox(ex.Message); return; }
                }
                
            }
            temp.colstr = temp.colstr.Remove(temp.colstr.Length - 1);
        }

        public void WcfWebService_Stop()
        {
            // Throws NullReferenceException if Start never created the host.
            host.Close();
        }

    }
}
