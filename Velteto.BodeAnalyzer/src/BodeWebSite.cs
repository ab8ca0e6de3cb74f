/*
 * Opens the web site or the contact page, taking each address from the application settings and
 * handing it to Process.Start, and shows an error box naming the address when anything fails.
 */
using Velteto.BodeAnalyzer.Properties;
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Velteto.BodeAnalyzer
{
    public static class BodeWebSite
    {
        /// <summary>
        /// Any exception, whether from reading the setting or from starting the process, ends in
        /// the message box; if the setting read itself failed, the message shows an empty address.
        /// </summary>
        public static void Show()
        {
            string strUrl = String.Empty;
            try
            {
                strUrl = Settings.Default.WebSite;
                Process webSite = new Process
                {
                    StartInfo =
                    {
                        FileName = strUrl
                    }
                };
                webSite.Start();  
            }
            catch (Exception)
            {
                MessageBox.Show(String.Format(Resources.MsgBoxCallingWebsiteFailed, strUrl),
                                Resources.MsgBoxCaptionError,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Same flow as Show, but it reads the contact address setting.
        /// </summary>
        public static void ShowContact()
        {
            string strUrl = String.Empty;
            try
            {
                strUrl = Settings.Default.WebSiteContact;
                Process webSite = new Process
                {
                    StartInfo =
                    {
                        FileName = strUrl
                    }
                };
                webSite.Start();
            }
            catch (Exception)
            {
                MessageBox.Show(String.Format(Resources.MsgBoxCallingWebsiteFailed, strUrl),
                                Resources.MsgBoxCaptionError,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Hand);
            }
        }
    }
}
