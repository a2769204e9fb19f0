// Stand-in for the game's plane-data server behind plane_net_data.update_url: not the game's server.
// It listens on 127.0.0.1 on a free port, keeps the fields it receives for each plane name and
// answers with a short text built from them.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

public static class plane_server {
	public static readonly Dictionary<string, Dictionary<string, string>> planes = new Dictionary<string, Dictionary<string, string>>();
	static string url;

	// Starts the server once and gives its address.
	public static string start () {
		if (url != null) return url;
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		new Thread(() => { while (true) answer(listener.GetContext()); }) { IsBackground = true }.Start();
		return url = "http://127.0.0.1:" + port + "/update_plane";
	}

	static void answer (HttpListenerContext context) {
		var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
		Dictionary<string, string> fields = form.AllKeys.ToDictionary(k => k, k => form[k]);
		lock (planes) planes[fields["name"]] = fields;
		byte[] text = Encoding.UTF8.GetBytes("saved " + fields["name"] + ": " + fields.Count + " fields, max_hp " + fields["max_hp"]);
		context.Response.OutputStream.Write(text);
		context.Response.Close();
	}
}
