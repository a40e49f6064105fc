// Stand-in for the app's web server: reading request fields and writing replies in the forms the scripts parse.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

namespace LocalServer
{
	/// <summary>The values a request carries: query, form/multipart fields, a JSON object body, and the raw body.</summary>
	public sealed class Fields
	{
		public readonly Dictionary<string, string> Text = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		public readonly Dictionary<string, byte[]> Parts = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		public byte[] Raw = new byte[0];

		public string Get(string name)
		{
			return Text.TryGetValue(name, out string v) ? v : null;
		}

		/// <summary>A binary field (BestHTTP AddBinaryData) or, when the body is not a form, the raw body.</summary>
		public byte[] Content(string name = "Content")
		{
			if (Parts.TryGetValue(name, out byte[] b)) return b;
			return Parts.Count == 0 ? Raw : null;
		}

		public static async Task<Fields> Read(HttpContext ctx)
		{
			var f = new Fields();
			foreach (var q in ctx.Request.Query) f.Text[q.Key] = q.Value.ToString();
			var ms = new MemoryStream();
			await ctx.Request.Body.CopyToAsync(ms);
			f.Raw = ms.ToArray();
			if (f.Raw.Length == 0) return f;

			string type = ctx.Request.ContentType ?? string.Empty;
			string boundary = null;
			if (MediaTypeHeaderValue.TryParse(type, out var mt) && mt.MediaType.Equals("multipart/form-data", StringComparison.OrdinalIgnoreCase))
				boundary = HeaderUtilities.RemoveQuotes(mt.Boundary).ToString();
			if (string.IsNullOrEmpty(boundary)) boundary = SniffBoundary(f.Raw);
			if (!string.IsNullOrEmpty(boundary))
			{
				await f.ReadMultipart(boundary);
				if (f.Parts.Count > 0) return f;
			}
			string body = Encoding.UTF8.GetString(f.Raw);
			string trimmed = body.TrimStart();
			if (trimmed.StartsWith("{"))
			{
				try
				{
					using var doc = JsonDocument.Parse(trimmed);
					foreach (var p in doc.RootElement.EnumerateObject())
						if (!f.Text.ContainsKey(p.Name)) f.Text[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
				}
				catch (JsonException) { }
			}
			else if (type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase) && IsPlainText(f.Raw))
			{
				foreach (var kv in QueryHelpers.ParseQuery(body))
					if (!f.Text.ContainsKey(kv.Key)) f.Text[kv.Key] = kv.Value.ToString();
			}
			return f;
		}

		async Task ReadMultipart(string boundary)
		{
			try
			{
				var reader = new MultipartReader(boundary, new MemoryStream(Raw));
				MultipartSection section;
				while ((section = await reader.ReadNextSectionAsync()) != null)
				{
					if (!ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out var cd)) continue;
					string name = HeaderUtilities.RemoveQuotes(cd.Name).ToString();
					var ms = new MemoryStream();
					await section.Body.CopyToAsync(ms);
					Parts[name] = ms.ToArray();
					if (!Text.ContainsKey(name)) Text[name] = Encoding.UTF8.GetString(Parts[name]);
				}
			}
			catch (IOException) { Parts.Clear(); }
			catch (InvalidDataException) { Parts.Clear(); }
		}

		// A multipart body sent with another Content-Type (the scripts set application/octet-stream on form requests).
		static string SniffBoundary(byte[] raw)
		{
			if (raw.Length < 4 || raw[0] != '-' || raw[1] != '-') return null;
			int end = Array.IndexOf(raw, (byte)'\r');
			if (end < 3 || end > 200) return null;
			string head = Encoding.ASCII.GetString(raw, 0, Math.Min(raw.Length, end + 200));
			return head.IndexOf("Content-Disposition", StringComparison.OrdinalIgnoreCase) > 0 ? head.Substring(2, end - 2) : null;
		}

		static bool IsPlainText(byte[] raw)
		{
			return raw.All(b => b >= 0x20 && b < 0x7f || b == '\r' || b == '\n' || b == '\t');
		}
	}

	/// <summary>Reply writing. JSON numbers keep MiniJSON's reading: whole numbers as Int64, doubles always with a decimal point.</summary>
	public static class Reply
	{
		public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
		{
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
			Converters = { new DoubleWithPoint() },
		};

		public static string ToJson(object value)
		{
			return JsonSerializer.Serialize(value, Options);
		}

		public static Task Json(HttpContext ctx, object value, int status = 200)
		{
			return Text(ctx, ToJson(value), "application/json; charset=utf-8", status);
		}

		public static Task Text(HttpContext ctx, string text, string contentType = "text/plain; charset=utf-8", int status = 200)
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = contentType;
			return ctx.Response.WriteAsync(text);
		}

		public static Task Bytes(HttpContext ctx, byte[] data, string contentType)
		{
			ctx.Response.StatusCode = 200;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength = data.Length;
			return ctx.Response.Body.WriteAsync(data, 0, data.Length);
		}

		/// <summary>A refusal: status, reason phrase (some scripts compare it) and a {"Message": ...} body (others search it).</summary>
		public static Task Fail(HttpContext ctx, int status, string reason, string message)
		{
			var feature = ctx.Features.Get<IHttpResponseFeature>();
			ctx.Response.StatusCode = status;
			if (feature != null && reason != null) feature.ReasonPhrase = reason;
			return Json(ctx, new Dictionary<string, object> { { "Message", message } }, status);
		}

		public static Task NotFound(HttpContext ctx, string what)
		{
			return Fail(ctx, 404, "NotFound", what + " not found");
		}

		/// <summary>"http(s)://host:port/api/" as the request reached it, for links in replies.</summary>
		public static string ApiBase(HttpContext ctx)
		{
			return ctx.Request.Scheme + "://" + ctx.Request.Host + "/api/";
		}

		/// <summary>JSON text to plain objects: Dictionary, List, string, long (whole numbers), double, bool, null.</summary>
		public static object ToPlain(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) d[p.Name] = ToPlain(p.Value);
					return d;
				case JsonValueKind.Array:
					return e.EnumerateArray().Select(ToPlain).ToList();
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					string raw = e.GetRawText();
					return raw.IndexOfAny(new[] { '.', 'e', 'E' }) >= 0 ? e.GetDouble() : (object)e.GetInt64();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static object Clone(object value)
		{
			if (value is Dictionary<string, object> d) return d.ToDictionary(kv => kv.Key, kv => Clone(kv.Value));
			if (value is List<object> l) return l.Select(Clone).ToList();
			return value;
		}

		/// <summary>A StringWriter whose XML declaration says utf-8, as the reply is sent.</summary>
		public sealed class Utf8StringWriter : StringWriter
		{
			public override Encoding Encoding => Encoding.UTF8;
		}

		sealed class DoubleWithPoint : JsonConverter<double>
		{
			public override double Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
			{
				return reader.GetDouble();
			}

			public override void Write(Utf8JsonWriter writer, double value, JsonSerializerOptions options)
			{
				writer.WriteRawValue(value.ToString("0.0###############", CultureInfo.InvariantCulture));
			}
		}
	}
}
