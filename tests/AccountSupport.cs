using System;
using System.Linq;
using System.Net.Http;
using LocalServer;
using UnityEngine;

// Scene objects and server accounts the account tests share.
static class AccountSupport
{
	// The permanent overall interface as the boot scene holds it (camera child, connection checker), connected.
	public static overallinterface Overall(string scene = "login")
	{
		GameObject go = new GameObject("overallinterface");
		GameObject cam = new GameObject("Main Camera");
		cam.AddComponent<Camera>();
		cam.transform.SetParent(go.transform);
		checkinternet net = go.AddComponent<checkinternet>();
		overallinterface over = go.AddComponent<overallinterface>();
		go.AddComponent<ServerConnector>();
		net.StartInternetLoop();
		Host.RunUntil(() => net.connected, 10);
		overallinterface.LoadLevel(scene);
		Host.Frame();
		return over;
	}

	// A tk2d-style form field: <name>/text with a TextMesh showing the placeholder and its ni_edittext.
	public static ni_edittext Field(string name, string placeholder)
	{
		GameObject root = new GameObject(name);
		GameObject text = new GameObject("text");
		text.transform.SetParent(root.transform);
		text.AddComponent<TextMesh>().text = placeholder;
		return text.AddComponent<ni_edittext>();
	}

	public static void Type(ni_edittext field, string value)
	{
		field.GetComponent<TextMesh>().text = value;
		field.securetext = value;
		field.CleanInitial = "0";
	}

	public static string NewEmail()
	{
		return "u" + Guid.NewGuid().ToString("N").Substring(0, 12) + "@example.com";
	}

	// An account made on the server stand-in directly; returns its id (its token in Token).
	public static string Token;

	public static string MakeAccount(string email, string password, string first = "Ann", string last = "Lee")
	{
		using (HttpClient client = new HttpClient())
		{
			string url = "http://127.0.0.1:2573/api/Account?email=" + Uri.EscapeDataString(email) + "&password=" + password + "&firstName=" + first + "&lastName=" + last;
			string reply = client.PostAsync(url, null).Result.Content.ReadAsStringAsync().Result;
			System.Collections.IDictionary values = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(reply);
			Token = values["Token"].ToString();
			return values["Id"].ToString();
		}
	}

	// A logged-in user as login_sequence leaves it (token and id stored, profile saved).
	public static string LogIn(string email, string password = "secret", string first = "Ann", string last = "Lee")
	{
		string id = MakeAccount(email, password, first, last);
		bufferme.SetString("login_token", Token);
		bufferme.SetString("userId", id);
		bufferme.SetString("newinterface_login", email);
		bufferme.SetString("newinterface_password", password);
		return id;
	}

	// What the server answers (GET, with the stored token) at http://127.0.0.1:2573/api/<resource>.
	public static string Get(string resource)
	{
		using (HttpClient client = new HttpClient())
		{
			client.DefaultRequestHeaders.Add("AuthorizationToken", bufferme.GetString("login_token"));
			return client.GetStringAsync("http://127.0.0.1:2573/api/" + resource).Result;
		}
	}

	public static UserRecord User(string email)
	{
		lock (ServerStandIn.Store.Sync)
			return ServerStandIn.Store.Data.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
	}

	// The requests received so far whose path (after /api/) starts with the given text.
	public static RequestRecord[] Requests(string pathStart)
	{
		lock (ServerStandIn.Store.Sync)
			return ServerStandIn.Store.Requests.Where(r => r.Path.StartsWith("/api/" + pathStart, StringComparison.OrdinalIgnoreCase)).ToArray();
	}
}
