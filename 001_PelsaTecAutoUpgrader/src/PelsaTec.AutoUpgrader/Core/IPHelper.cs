/*
 * Looks up the machine's addresses in three ways: an IPv4 address from the host's own DNS entry,
 * the first address on a PPP network adapter, or a dotted address taken from the text of external
 * web pages. The web path fetches each page through GetReqContent, which turns any failure into an
 * empty string, and hands that text to GetPageContextIp, so a failed or unparsable page falls
 * through to the next source. GetInterNetIP and GetInterNetIPFromAPI return an empty string
 * instead of throwing when nothing is found, while GetLocalIP lets DNS exceptions reach the
 * caller.
 */
using System;
using System.Data;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Xml.Serialization;
using System.Threading;


/// <summary>
///获取IP相关函数
///</summary>

namespace PelsaTec.AutoUpgrader.Core
{
    public class IPHelper
    {
        /// <summary>
        /// 获得本机的内网IP
        /// </summary>
        /// <returns></returns>
        public static string GetLocalIP()
        {
            // Stays empty when the host has no IPv4 address; the loop overwrites it on each match,
            // so with several IPv4 addresses the last one listed wins.
            string AddressIP = string.Empty;
            foreach (IPAddress _IPAddress in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
            {
                // Compares the enum name as text; "InterNetwork" is the IPv4 family, so IPv6
                // addresses are skipped.
                if (_IPAddress.AddressFamily.ToString() == "InterNetwork")
                {
                    AddressIP = _IPAddress.ToString();
                }
            }
            return AddressIP;
        }



        /// <summary>
        /// 获得机器的公网IP --优先内部查询
        /// </summary>
        /// <returns></returns>
        public static string GetInterNetIP()
        {
            // Up to three attempts, 500 ms apart; only an exception or a PPP adapter without
            // addresses leads to another attempt.
            int expireCount = 3;
            while (expireCount > 0)
            {
                try
                {
                    var architectures = NetworkInterface.GetAllNetworkInterfaces();
                    //是否存在PPP模式网卡
                    bool exists_PPP_Card = false;
                    foreach (var networkInterface in architectures)
                    {
                        if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Ppp)
                        {
                            exists_PPP_Card = true;
                            var prop = networkInterface.GetIPProperties();

                            // A PPP adapter with no unicast address does not end the search; later
                            // adapters are still checked, and if none has one the outer loop tries
                            // again.
                            if (prop.UnicastAddresses.Count > 0)
                            {
                                return prop.UnicastAddresses[0].Address.ToString();
                            }
                        }
                    }
                    //不存在PPP网卡则返回空
                    if (!exists_PPP_Card)
                        return "";

                }
                catch (Exception e)
                {
                    Console.WriteLine("获取外网IP失败" + e.Message);
                }
                expireCount--;
                Thread.Sleep(500);
            }
            // Reached after three failed attempts, e.g. a PPP adapter that never gets an address
            // returns "" after three 500 ms sleeps.
            return "";
        }

        /// <summary>
        /// 获得机器的公网IP
        /// </summary>
        /// <returns></returns>
        public static string GetInterNetIPFromAPI()
        {
            //太平洋电脑API
            string pageContent = GetReqContent("http://www.pconline.com.cn/ipadress.jsp", "gb2312");
            // Sources are tried in order and the first non-empty match wins; a failed download
            // yields "", which matches nothing and falls through to the next source.
            string c1 = GetPageContextIp(pageContent);
            if (!string.IsNullOrEmpty(c1))
                return c1;

            //淘宝接口
            pageContent = GetReqContent("http://ip.taobao.com/service/getIpInfo.php?ip=myip", "utf-8");
            string c2 = GetPageContextIp(pageContent);
            if (!string.IsNullOrEmpty(c2))
                return c2;

            //ip138接口
            pageContent = GetReqContent("http://wap.ip138.com/urlquery.asp", "gb2312");
            string c3 = GetPageContextIp(pageContent);
            if (!string.IsNullOrEmpty(c3))
                return c3;
            else
                return "";
        }

        #region 独立函数

        /// <summary>
        /// 读取请求页面
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private static string GetReqContent(string url, string encode)
        {
            string content = string.Empty;
            try
            {
                using (WebClient webClient = new WebClient())
                {
                    // An unknown encoding name throws here and is caught below like a network
                    // error, leaving content empty.
                    Encoding encoding = System.Text.Encoding.GetEncoding(encode);
                    webClient.Headers.Add("User-Agent", "Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.1; SV1; .NET CLR 2.0.50727)");
                    webClient.Credentials = CredentialCache.DefaultCredentials;
                    // The raw bytes are decoded with the caller-chosen encoding, not with any
                    // charset the server reports.
                    Byte[] pageData = webClient.DownloadData(url);
                    content = encoding.GetString(pageData);
                }
            }
            catch (Exception)
            {
                
            }
            return content;
        }

        /// <summary>
        /// 对查询内容进行正则匹配
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        private static string GetPageContextIp(string content)
        {
            string regexStr = @"(?<retval>\d+\.\d+\.\d+\.\d+)";
            string ip = "";
            Match m = Regex.Match(content, regexStr);
            if (m.Success)
            {
                ip = m.Value;
            }
            return ip;
        }

        #endregion
    }
}
