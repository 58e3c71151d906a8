// Stand-in for the game's world highscore server (the real one can't be had).
// Speaks the protocol of src/HiscoreScript.cs (HS_WorldRead / HS_WorldEintrag).
// Usage: dotnet run --project stubs/HiscoreServer -- PORT   (0: a free port, printed at start)
// Listens on 127.0.0.1:PORT only. The game reaches it as an HTTP proxy, so request lines may be
// absolute-form ("GET http://host/path?q HTTP/1.1") or origin-form ("GET /path?q HTTP/1.1");
// host and path are ignored, only the query string matters.
//   ?art=hs_zeigen&id=ID     -> "n1=NAME&p1=POINTS&d1=DATE&n2=...&d100=DATE" (empty place: ---, 0, "")
//   ?art=hs_eintrag&data=... -> data is HiscoreScript.codieren("art=hs_eintrag&id=ID&pseudo=NAME&punkte=P");
//                               the entry is ranked into list ID, answer "ok"
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

class HiscoreServer
{
	class Platz { public string name = "---"; public int punkte = 0; public string datum = ""; }

	static Dictionary<string, Platz[]> listen = new Dictionary<string, Platz[]>();
	static object sperre = new object();

	static int Main(string[] args)
	{
		int port;
		if (args.Length < 1 || !int.TryParse(args[0], out port))
		{
			Console.Error.WriteLine("usage: HiscoreServer PORT");
			return 1;
		}
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("HiscoreServer (world highscore stand-in) on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
		while (true)
		{
			TcpClient client = listener.AcceptTcpClient();
			Task.Run(() => Bearbeiten(client));
		}
	}

	static void Bearbeiten(TcpClient client)
	{
		try
		{
			using (client)
			{
				client.ReceiveTimeout = 10000;
				NetworkStream stream = client.GetStream();
				StreamReader reader = new StreamReader(stream, Encoding.ASCII);
				string zeile = reader.ReadLine();
				if (zeile == null) return;
				string kopf;
				while ((kopf = reader.ReadLine()) != null && kopf != "") { } // headers ignored
				string[] teile = zeile.Split(' ');
				string ziel = teile.Length > 1 ? teile[1] : "";
				int q = ziel.IndexOf('?');
				string info = "";
				string antwort = Antwort(q >= 0 ? ziel.Substring(q + 1) : "", ref info);
				byte[] body = Encoding.UTF8.GetBytes(antwort);
				string header = "HTTP/1.1 200 OK\r\nContent-Type: text/plain; charset=utf-8\r\nContent-Length: "
					+ body.Length + "\r\nConnection: close\r\n\r\n";
				byte[] h = Encoding.ASCII.GetBytes(header);
				stream.Write(h, 0, h.Length);
				stream.Write(body, 0, body.Length);
				stream.Flush();
				string kurz = antwort.Length > 60 ? antwort.Substring(0, 60) + "..." : antwort;
				Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + zeile + info + " -> " + kurz);
			}
		}
		catch (Exception e)
		{
			Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " error: " + e.Message);
		}
	}

	static Dictionary<string, string> Parameter(string query)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		foreach (string paar in query.Split('&'))
		{
			int p = paar.IndexOf('=');
			if (p > 0) d[Uri.UnescapeDataString(paar.Substring(0, p))] = Uri.UnescapeDataString(paar.Substring(p + 1));
		}
		return d;
	}

	static Platz[] Liste(string id)
	{
		Platz[] liste;
		if (!listen.TryGetValue(id, out liste))
		{
			liste = new Platz[101];
			for (int i = 1; i <= 100; i++) liste[i] = new Platz();
			listen[id] = liste;
		}
		return liste;
	}

	static string Antwort(string query, ref string info)
	{
		Dictionary<string, string> par = Parameter(query);
		string art = par.ContainsKey("art") ? par["art"] : "";
		lock (sperre)
		{
			if (art == "hs_zeigen")
			{
				Platz[] liste = Liste(par.ContainsKey("id") ? par["id"] : "");
				StringBuilder sb = new StringBuilder();
				for (int i = 1; i <= 100; i++)
				{
					if (i > 1) sb.Append('&');
					sb.Append("n" + i + "=" + liste[i].name + "&p" + i + "=" + liste[i].punkte + "&d" + i + "=" + liste[i].datum);
				}
				return sb.ToString();
			}
			if (art == "hs_eintrag")
			{
				string text = Decodieren(par.ContainsKey("data") ? par["data"] : "");
				if (text == null) return "error";
				// "art=hs_eintrag&id=ID&pseudo=NAME&punkte=P" - the name is not escaped, so cut it out by position
				int a = text.IndexOf("&id="), b = text.IndexOf("&pseudo="), c = text.LastIndexOf("&punkte=");
				int punkte;
				if (a < 0 || b < a || c < b || !int.TryParse(text.Substring(c + 8), out punkte)) return "error";
				string id = text.Substring(a + 4, b - a - 4);
				// '&' and '=' would break the client's split of the hs_zeigen answer
				string name = text.Substring(b + 8, c - b - 8).Replace("&", "").Replace("=", "");
				Eintragen(Liste(id), name, punkte);
				info = " [id=" + id + " pseudo=" + name + " punkte=" + punkte + "]";
				return "ok";
			}
		}
		return "error";
	}

	// Undoes HiscoreScript.codieren: a char code c gives the digits of c+13 (padded to three),
	// written as "cab" for "abc". Codes >= 987 are cut to three digits by the game and can't be recovered.
	static string Decodieren(string data)
	{
		if (data.Length % 3 != 0) return null;
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < data.Length; i += 3)
		{
			string g = data.Substring(i, 3);
			int zahl;
			if (!int.TryParse(g.Substring(1, 2) + g.Substring(0, 1), out zahl) || zahl < 13) return null;
			sb.Append((char)(zahl - 13));
		}
		return sb.ToString();
	}

	// Same ranking as the game's local list (HS_Make_Eintrag): the entry takes the first place whose
	// points are <= its own, so on a tie the new entry goes above; place 100 drops out.
	static void Eintragen(Platz[] liste, string name, int punkte)
	{
		int platz = -1;
		for (int i = 100; i >= 1; i--)
			if (punkte >= liste[i].punkte) platz = i;
		if (platz < 1) return;
		for (int i = 100; i > platz; i--) liste[i] = liste[i - 1];
		liste[platz] = new Platz { name = name, punkte = punkte, datum = DateTime.Now.ToString("dd.MM.yy") };
	}
}
