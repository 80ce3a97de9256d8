/*
 * Talks to a remote HTTP API. Request objects are serialized to JSON, encrypted with AESHelper
 * under a key that changes each day, URL-encoded, and sent as a form body with an empty field
 * name. The reply text is then sorted into not-found (default value), server error (an exception
 * carrying the reply's Message) or data (the raw string or deserialized JSON). Every call goes
 * through Request, which makes up to two attempts and reports each outcome through the
 * WriteErrorLog delegate given to the constructor. The cached key in strKey is the only state kept
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;
using System.Web;
using Newtonsoft.Json.Linq;

namespace eShop.ItemDB.ExportTool
{
    public class ApiService
    {
        /// <summary>
        /// Rebuilds the cached key only when it is empty or its yyyy_MM_dd suffix no longer matches
        /// the local date, so a process running past midnight switches to the new day's key on its
        /// next call.
        /// </summary>
        internal string GetEncryptKey()
        {
            string today = DateTime.Today.ToString("yyyy_MM_dd");
            if ((string.IsNullOrEmpty(strKey)) || (!strKey.EndsWith(today)))
            {
                strKey = string.Format("placeholder_key_00000_{0}", DateTime.Today.ToString("yyyy_MM_dd"));
            }
            return strKey;
        }
        /// <summary>
        /// Wraps the two values as a JSON object with the keys func and ret_type, then sends it
        /// through the object overload.
        /// </summary>
        public T Result<T>(string func, int retType)
        {
            var sparam = new
            {
                func = func,
                ret_type = retType
            };
            return Result<T>(sparam);
        }
        public T Result<T>(object data)
        {
            var json = JsonConvert.SerializeObject(data);
            var enJson = AESHelper.Encrypt(json, GetEncryptKey());
            string sUrl = ServerAddress + "api/PubFunc/GetPubFuncData";
            // The body is '=' plus the encoded ciphertext, which is a form field with no name;
            // UrlEncode is needed because Base64 text can contain '+', '/' and '='.
            string jsonData = Request(sUrl, null, "POST", "application/x-www-form-urlencoded", "=" + HttpUtility.UrlEncode(enJson), 2000);
            // Both checks are plain substring tests, so any reply that contains ErrorCode together
            // with 404 or 500 anywhere counts as that error. HTTP error statuses never reach here,
            // because GetResponse throws for them and Request then returns an empty string.
            if (jsonData.Contains("ErrorCode") && jsonData.Contains("404"))
            {
                return default(T);
            }
            if (jsonData.Contains("ErrorCode") && jsonData.Contains("500"))
            {
                var err = JsonConvert.DeserializeObject<ApiResponse>(jsonData);
                throw new Exception(err.Message);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)Convert.ChangeType(jsonData, typeof(T));
            }
            var resData = JsonConvert.DeserializeObject<T>(jsonData);
            return resData;
        }

        /// <summary>
        /// Unlike Result, the endpoint is built from controller and action. The query always
        /// follows a '?', even when param is empty, and a null data object sends an empty body.
        /// </summary>
        public T Post<T>(string action, string controller = "PubFunc", object data = null, string param = "")
        {
            var dataJson = string.Empty;
            if (data != null)
            {
                var json = JsonConvert.SerializeObject(data);
                var enJson = AESHelper.Encrypt(json, GetEncryptKey());
                dataJson = "=" + HttpUtility.UrlEncode(enJson);
            }
            var url = string.Format("{0}api/{1}/{2}?{3}", ServerAddress, controller, action, param);
            var jsonData = Request(url, null, "POST", "application/x-www-form-urlencoded", dataJson, 2000);
            if (jsonData.Contains("ErrorCode") && jsonData.Contains("404"))
            {
                return default(T);
            }
            if (jsonData.Contains("ErrorCode") && jsonData.Contains("500"))
            {
                var err = JsonConvert.DeserializeObject<ApiResponse>(jsonData);
                throw new Exception(err.Message);
            }

            if (typeof(T) == typeof(string))
            {
                return (T)Convert.ChangeType(jsonData, typeof(T));
            }
            // The reply text is parsed as a date using the current culture.
            if (typeof(T) == typeof(DateTime))
            {
                return (T)Convert.ChangeType(jsonData, typeof(T));
            }
            // The body is JSON inside a JSON string: its escapes are undone as JSON does, so an
            // escaped quote or backslash inside a value stays.
            if (jsonData.Contains("\\"))
            {
                jsonData = JsonConvert.DeserializeObject<string>("\"" + jsonData + "\"");
            }
            var resData = JsonConvert.DeserializeObject<T>(jsonData);
            return resData;
        }
        /// <summary>
        /// 专用于从API获取数据
        /// </summary>
        public T Get<T>(string action, string controller = "PubFunc", string param = "", string contentType = "application/x-www-form-urlencoded")
        {
            // A '?' is inserted only when param is non-empty and lacks one: "a=1" gives ...?a=1,
            // "?a=1" is kept as is, and an empty param adds nothing. ServerAddress must end with
            // '/' because it is joined directly to api/.
            var url = string.Format("{0}api/{1}/{2}{3}", ServerAddress, controller, action, string.IsNullOrEmpty(param) ? string.Empty : (param.StartsWith("?") ? string.Empty: "?")  + param);
            var jsonData = Request(url, null, "GET", contentType, null, 2000);
            if (typeof(T) == typeof(string))
            {
                return (T)Convert.ChangeType(jsonData, typeof(T));
            }
            var resData = JsonConvert.DeserializeObject<T>(jsonData);
            return resData;
        }
        /// <summary>
        /// The first failure is retried once, as retry goes from 1 to 2. A second failure is logged
        /// and turned into an empty string, so callers never see the exception. Each attempt waits
        /// up to 30 seconds.
        /// </summary>
        private String Request(string url, Dictionary<string, object> dic = null, string method = "GET", string contentType = "application/x-www-form-urlencoded", string data = null, int timeOut = 2000)
        {
            var retry = 0;
            while (true)
            {
                retry++;
                try
                {
                    var hr = (HttpWebRequest)WebRequest.Create(url);
                    if (dic != null && dic.Count > 0)
                    {
                        foreach (var item in dic)
                        {
                            hr.Headers.Add(item.Key, item.Value.ToString());
                        }
                    }
                    hr.Timeout = 30000;
                    hr.Method = method;
                    hr.ContentType = contentType;
                    if (string.IsNullOrEmpty(data))
                    {
                        hr.ContentLength = 0;
                    }
                    else
                    {
                        var byteData = Encoding.UTF8.GetBytes(data);
                        hr.ContentLength = byteData.Length;
                        hr.GetRequestStream().Write(byteData, 0, byteData.Length);
                    }

                    var wr = (HttpWebResponse)hr.GetResponse();
                    //声明一个Stream变量用来接收响应数据流
                    var response = wr.GetResponseStream();
                    var result = string.Empty;
                    using (StreamReader sr = new StreamReader(response, Encoding.UTF8))
                    {
                        result = sr.ReadToEnd();
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            // Trim strips every leading and trailing quote, which undoes the
                            // quotes around a reply that is a JSON string.
                            result = result.Trim('"');
                        }
                    }
                    // Only the first 60 characters of a long reply are logged.
                    if (result.Length > 60)
                    {
                        WriteErrorLog("请求 url =" + url + data + " 返回结果：" + result.Substring(0, 60) + "......");
                    }
                    else
                    {
                        WriteErrorLog("请求 url =" + url + data + " 返回结果：" + result);
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    if (retry < 2)
                        continue;
                    WriteErrorLog("请求 url =" + url + data + " 发生异常：" + ex.Message);
                    return string.Empty;
                }
            }
        }
        public Action<string> WriteErrorLog;

        public string ServerAddress { get; set; }
        public ApiService(string serverUrl, Action<string> log)
        {
            ServerAddress = serverUrl;
            WriteErrorLog = log;
        }
        private string strKey = string.Empty;
    }
}
