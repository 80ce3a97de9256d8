// A stand-in for the back office web API, the maker's server, which can't be had here. It answers
// the calls that the program's ApiService makes: api/POS/TestConnection and api/PubFunc/GetPubFuncData.
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using eShop.ItemDB.ExportTool;

namespace BackOffice
{
    static class Program
    {
        static string connectionString;

        /// <summary>
        /// BackOffice.exe PORT DATABASE: makes the temp tables of schema.sql where missing, then
        /// answers on 127.0.0.1:PORT, with any path before api/.
        /// </summary>
        static void Main(string[] args)
        {
            connectionString = "data source=" + args[1];
            using (var cn = Open())
            {
                Execute(cn, File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "schema.sql"));
            }
            var listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", args[0]));
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:{0}/", args[0]);
            while (true)
            {
                var context = listener.GetContext();
                string reply;
                try
                {
                    reply = Answer(context.Request);
                }
                catch (Exception ex)
                {
                    // ApiService turns this reply into an exception with the message.
                    reply = JsonConvert.SerializeObject(new ApiResponse { Code = 500, ErrorCode = "500", Message = ex.Message });
                }
                var bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Answer(HttpListenerRequest request)
        {
            var path = request.Url.AbsolutePath;
            if (path.EndsWith("/api/POS/TestConnection", StringComparison.OrdinalIgnoreCase))
            {
                return "true";
            }
            if (!path.EndsWith("/api/PubFunc/GetPubFuncData", StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception("unknown path: " + path);
            }
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            // The body is "=" + the url-encoded, encrypted json of the call.
            var json = AESHelper.Decrypt(HttpUtility.UrlDecode(body.Substring(1)), new ApiService(null, null).GetEncryptKey());
            var post = JObject.Parse(json);
            var procedure = (string)post["Procedure"];
            DataTable result;
            if (procedure == "get_table_scheme")
            {
                result = Scheme((string)post["Table"]);
            }
            else if (procedure != null && procedure.StartsWith("import_"))
            {
                result = Import(procedure.Substring("import_".Length), (string)post["BranchNo"], (int)post["Rows"], (JArray)post["Data"]);
            }
            else
            {
                throw new Exception("unknown procedure: " + procedure);
            }
            if ((ResponseType)(int)post["ResponseType"] == ResponseType.str)
            {
                return Convert.ToString(result.Rows[0][0]);
            }
            return JsonConvert.SerializeObject(result);
        }

        /// <summary>
        /// The table's columns, with one row of nulls: Json.NET reads an empty table [] as one
        /// with no columns.
        /// </summary>
        static DataTable Scheme(string table)
        {
            var result = new DataTable();
            using (var cn = Open())
            using (var adapter = new SQLiteDataAdapter("select * from " + Quote(table) + " limit 0", cn))
            {
                adapter.Fill(result);
            }
            result.Rows.Add(result.NewRow());
            return result;
        }

        /// <summary>
        /// Batch 1 first deletes the branch's earlier rows, so an upload run twice replaces them.
        /// The server fills source_branchno and upload_date.
        /// </summary>
        static DataTable Import(string table, string branchNo, int batch, JArray rows)
        {
            using (var cn = Open())
            using (var transaction = cn.BeginTransaction())
            {
                if (batch == 1)
                {
                    Execute(cn, "delete from " + Quote(table) + " where source_branchno = @p0", branchNo);
                }
                foreach (JObject row in rows)
                {
                    var names = row.Properties().Select(p => p.Name).Concat(new[] { "source_branchno", "upload_date" }).ToList();
                    var values = row.Properties().Select(p => ((JValue)p.Value).Value).Concat(new object[] { branchNo, DateTime.Now }).ToArray();
                    Execute(cn, string.Format("insert into {0} ({1}) values ({2})", Quote(table),
                        string.Join(",", names.Select(Quote)), string.Join(",", names.Select((n, i) => "@p" + i))), values);
                }
                transaction.Commit();
            }
            var result = new DataTable();
            result.Columns.Add("result");
            result.Rows.Add("1");
            return result;
        }

        static SQLiteConnection Open()
        {
            var cn = new SQLiteConnection(connectionString);
            cn.Open();
            return cn;
        }

        static void Execute(SQLiteConnection cn, string sql, params object[] values)
        {
            using (var cm = new SQLiteCommand(sql, cn))
            {
                for (int i = 0; i < values.Length; i++)
                {
                    cm.Parameters.AddWithValue("@p" + i, values[i] ?? DBNull.Value);
                }
                cm.ExecuteNonQuery();
            }
        }

        static string Quote(string name)
        {
            return "\"" + (name ?? string.Empty).Replace("\"", "\"\"") + "\"";
        }
    }
}
