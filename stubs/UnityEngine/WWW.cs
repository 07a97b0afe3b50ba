// Stand-in for Unity's WWW: real HTTP through HttpClient. WWW_REDIRECT="from=to ..." rewrites an address prefix.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task task;
		string text_, error_;
		Dictionary<string, string> headers = new Dictionary<string, string>();

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			// Each space-separated from=to rule swaps a matching address prefix before sending,
			// which Unity's WWW does not do. Dispose below also does nothing, while Unity's aborts
			// the request.
			foreach (string rule in (Environment.GetEnvironmentVariable("WWW_REDIRECT") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] p = rule.Split('=', 2);
				if (p.Length == 2 && url.StartsWith(p[0])) url = p[1] + url.Substring(p[0].Length);
			}
			var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (var h in headers)
					if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
					{
						req.Content.Headers.Remove(h.Key);
						req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
			task = Send(req);
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage res = await client.SendAsync(req))
				{
					text_ = await res.Content.ReadAsStringAsync();
					headers["STATUS"] = string.Format("HTTP/{0} {1} {2}", res.Version, (int)res.StatusCode, res.ReasonPhrase);
					foreach (var h in res.Headers.Concat(res.Content.Headers)) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					if (!res.IsSuccessStatusCode) error_ = string.Format("{0} {1}", (int)res.StatusCode, res.ReasonPhrase);
				}
			}
			catch (Exception e)
			{
				error_ = e.Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }
		public string text { get { task.Wait(); return text_ ?? ""; } }
		public string error { get { task.Wait(); return error_; } }
		public Dictionary<string, string> responseHeaders { get { task.Wait(); return headers; } }
		public void Dispose() { }
	}
}
