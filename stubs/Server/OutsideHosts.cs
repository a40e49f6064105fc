// Stand-in for the outside services the scripts name (connection test, IP look-up, static maps, place autocomplete and details), answered here for the host names the start and tests map to this server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace LocalServer
{
	public sealed partial class Endpoints
	{
		/// <summary>SampleData/places.json: cities with reference, name, country, location and viewport ({lat, lng} points).</summary>
		List<Dictionary<string, object>> places;

		/// <summary>The IP look-up (/json) is not answered (404): this server does not know where the device is.</summary>
		void MapOutsideHosts(WebApplication app)
		{
			string file = Path.Combine(catalogue.Root, "SampleData", "places.json");
			places = File.Exists(file)
				? ((List<object>)Reply.ToPlain(JsonDocument.Parse(File.ReadAllText(file)).RootElement)).Cast<Dictionary<string, object>>().ToList()
				: new List<Dictionary<string, object>>();
			app.MapMethods("/", new[] { "GET", "HEAD" }, ctx => Reply.Text(ctx, "ok"));
			app.MapGet("/maps/api/staticmap", StaticMap);
			app.MapGet("/maps/api/place/autocomplete/json", PlaceAutocomplete);
			app.MapGet("/maps/api/place/details/json", PlaceDetails);
		}

		/// <summary>staticmap?size=&lt;width&gt;x&lt;height&gt;&amp;...: a blank placeholder PNG of that size (no map is drawn).</summary>
		async Task StaticMap(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string[] size = (f.Get("size") ?? string.Empty).Split('x');
			if (size.Length != 2 || !int.TryParse(size[0], out int w) || !int.TryParse(size[1], out int h) || w < 1 || h < 1 || w > 640 || h > 640)
			{
				await Reply.Fail(ctx, 400, "BadRequest", "size must be <width>x<height>, each 1 to 640");
				return;
			}
			await Reply.Bytes(ctx, Png.Blank(w, h), "image/png");
		}

		/// <summary>place/autocomplete/json?input=: the places whose name starts with input (case-insensitive), each with description, reference and terms.</summary>
		async Task PlaceAutocomplete(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			string input = (f.Get("input") ?? string.Empty).Trim();
			var predictions = places.Where(p => input.Length > 0 && Catalogue.Str(p, "name").StartsWith(input, StringComparison.OrdinalIgnoreCase)).Select(p =>
			{
				string name = Catalogue.Str(p, "name"), country = Catalogue.Str(p, "country");
				var terms = new List<object>
				{
					new Dictionary<string, object> { { "offset", 0L }, { "value", name } },
					new Dictionary<string, object> { { "offset", (long)name.Length + 2 }, { "value", country } },
				};
				return (object)new Dictionary<string, object> { { "description", name + ", " + country }, { "reference", Catalogue.Str(p, "reference") }, { "terms", terms } };
			}).ToList();
			await Reply.Json(ctx, new Dictionary<string, object> { { "predictions", predictions }, { "status", predictions.Count > 0 ? "OK" : "ZERO_RESULTS" } });
		}

		/// <summary>place/details/json?reference=: that place's result.geometry (location, viewport); an unknown reference gets status NOT_FOUND.</summary>
		async Task PlaceDetails(HttpContext ctx)
		{
			var f = await Fields.Read(ctx);
			var p = places.FirstOrDefault(x => Catalogue.Str(x, "reference") == f.Get("reference"));
			if (p == null)
			{
				await Reply.Json(ctx, new Dictionary<string, object> { { "html_attributions", new List<object>() }, { "status", "NOT_FOUND" } });
				return;
			}
			var geometry = new Dictionary<string, object> { { "location", p["location"] }, { "viewport", p["viewport"] } };
			await Reply.Json(ctx, new Dictionary<string, object> { { "result", new Dictionary<string, object> { { "geometry", geometry } } }, { "status", "OK" } });
		}
	}
}
