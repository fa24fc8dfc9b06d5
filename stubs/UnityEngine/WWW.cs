// Stand-in for Unity's UnityEngine.WWW: a real GET (file://, http(s)://) with a short timeout; the answer is waited for, so a coroutine yielding it goes on with the result.
// URL_MAP (FROM=TO pairs split by commas) maps an address that begins with FROM to TO, as a device's network resolves a host.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWW : CustomYieldInstruction
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		readonly Task<byte[]> task;
		byte[] data;
		string err;
		bool finished;
		Texture2D tex;
		static readonly string[] map = (Environment.GetEnvironmentVariable("URL_MAP") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

		public WWW(string url)
		{
			foreach (string pair in map)
			{
				int eq = pair.IndexOf('=');
				if (eq > 0 && url.StartsWith(pair.Substring(0, eq))) { url = pair.Substring(eq + 1) + url.Substring(eq); break; }
			}
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) task = Task.Run(() => File.ReadAllBytes(new Uri(url).LocalPath));
			else task = client.GetByteArrayAsync(url);
		}

		public override bool keepWaiting => !isDone;
		public bool isDone { get { Finish(); return true; } }
		public string error { get { Finish(); return err; } }
		public byte[] bytes { get { Finish(); return data ?? new byte[0]; } }
		public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
		public Texture2D texture { get { if (tex == null) { tex = new Texture2D(2, 2); tex.LoadImage(bytes); } return tex; } }

		void Finish()
		{
			if (finished) return;
			finished = true;
			try { data = task.GetAwaiter().GetResult(); }
			catch (HttpRequestException e) { err = e.StatusCode != null ? (int)e.StatusCode + " " + e.StatusCode : e.Message; }
			catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : e.Message; }
		}
	}
}
