// Stand-in for the game's server: answers what the client's NetworkManager sends (the routes
// NetworkManager.GetURI builds, under /v1) and the map tool's level request (/v1/maptool), with
// the JSON fields the client's response structs read, computed from the request and from records
// kept in memory. Every request is a JSON body (JsonUtility.ToJson of the request struct).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public class Server
	{
		const int CONFIG_VERSION = 39;
		const int TOKEN_SECONDS = 3600;
		const int ERROR_TOKEN = 401, ERROR_BODY = 1001, ERROR_RECEIPT = 1011;
		/// Price tiers of the jewel products, by product id 1-12 (PopupJewelShop.OnClickPurchase).
		static readonly int[] PRICE_TIERS = { 3, 7, 15, 30, 60, 80, 1, 5, 10, 20, 50, 100 };

		class BadBody : Exception { }
		class ErrorAnswer : Exception { public int code; public ErrorAnswer(int code_) { code = code_; } }

		class User
		{
			public int uid, level = 1, stage = 1, coin, jewel, life_time, reg_date, login_date, pay_cnt, pay_date;
			public string nickname = "", facebook_id = "", rewardDay = "";
			public double pay_total;
			public Dictionary<int, int> items = new Dictionary<int, int>(), boosters = new Dictionary<int, int>();
			public Dictionary<string, JsonNode> furniture = new Dictionary<string, JsonNode>();
		}

		delegate JsonObject Handler(JsonElement body, User user);
		class Route { public Regex path; public bool auth; public Handler handler; }

		readonly string _prefixPath;
		readonly HttpListener _listener = new HttpListener();
		readonly List<Route> _routes = new List<Route>();
		readonly Dictionary<int, User> _users = new Dictionary<int, User>();
		readonly Dictionary<string, int> _uidByDevice = new Dictionary<string, int>();
		readonly Dictionary<string, int> _uidByToken = new Dictionary<string, int>();
		readonly Dictionary<string, long> _expByToken = new Dictionary<string, long>();
		Thread _thread;

		public Server(string prefix)
		{
			prefix = prefix.EndsWith("/") ? prefix : prefix + "/";
			_listener.Prefixes.Add(prefix);
			_prefixPath = prefix.Substring(prefix.IndexOf('/', prefix.IndexOf("://") + 3));

			Add("auth/verify", false, Verify);
			Add("config", false, Config);
			Add("maptool", false, MapTool);
			Add(@"user/(\d+)", true, (b, u) => new JsonObject { ["user"] = UserJson(u), ["daily_reward"] = u.rewardDay == Today() ? 0 : 1, ["data_ver"] = DataVer() });
			Add(@"user/(\d+)/reward/daily", true, (b, u) => { u.rewardDay = Today(); return new JsonObject { ["daily_reward"] = 0 }; });
			Add(@"user/(\d+)/update", true, UserUpdate);
			Add(@"user/(\d+)/nickname", true, (b, u) => { u.nickname = Str(b, "nickname"); return new JsonObject { ["nickname"] = u.nickname }; });
			Add(@"user/(\d+)/furniture", true, (b, u) => new JsonObject { ["furniture"] = FurnitureJson(u), ["data_ver"] = DataVer() });
			Add(@"user/(\d+)/furniture/batch", true, FurnitureSet);
			Add(@"user/(\d+)/booster", true, (b, u) => new JsonObject { ["booster"] = CountsJson(u.boosters, "booster_id") });
			Add(@"user/(\d+)/booster/update", true, (b, u) => { Counts(b, "booster", "booster_id", u.boosters, true); return new JsonObject { ["booster"] = CountsJson(u.boosters, "booster_id") }; });
			Add(@"user/(\d+)/item", true, (b, u) => new JsonObject { ["item"] = CountsJson(u.items, "item_id") });
			Add(@"user/(\d+)/item/update", true, (b, u) => { Counts(b, "item", "item_id", u.items, true); return new JsonObject { ["item"] = CountsJson(u.items, "item_id") }; });
			Add("game/end", true, GameEnd);
			Add("shop", true, ShopInfo);
			Add("shop/buy/jewel", true, ShopJewel);
			Add("shop/buy/life", true, (b, u) => { Int(b, "idx"); u.jewel = Int(b, "jewel"); return new JsonObject { ["user"] = UserJson(u), ["data_ver"] = DataVer() }; });
			Add("shop/buy/move", true, (b, u) => { u.jewel = Int(b, "jewel"); return new JsonObject { ["user"] = UserJson(u), ["data_ver"] = DataVer() }; });
			Add("shop/buy/item", true, (b, u) => ShopCount(b, u, "item", "item_id", u.items));
			Add("shop/buy/booster", true, (b, u) => ShopCount(b, u, "booster", "booster_id", u.boosters));
		}

		void Add(string path_, bool auth_, Handler handler_)
		{
			_routes.Add(new Route { path = new Regex("^/v1/" + path_ + "$"), auth = auth_, handler = handler_ });
		}

		public void Start()
		{
			_listener.Start();
			_thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
		}

		public void Stop()
		{
			_listener.Close();
			_thread?.Join(1000);
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = _listener.GetContext(); }
				catch (Exception) { return; } // listener closed by Stop
				try { Answer(context); }
				catch (Exception e) { Console.WriteLine("GameServer: " + e.Message); }
			}
		}

		void Answer(HttpListenerContext context_)
		{
			var request = context_.Request;
			// Paths are taken relative to the prefix, so "/v1/..." whatever the prefix's own path.
			string path = "/" + request.Url.AbsolutePath.Substring(_prefixPath.Length).TrimEnd('/');
			int status = 200;
			JsonObject answer;
			if (path == "/v1" && request.HttpMethod == "GET")
			{
				answer = new JsonObject { ["result"] = "true", ["time"] = Now() };
			}
			else
			{
				answer = Dispatch(path, request);
				if (answer == null)
				{
					status = 404;
					answer = new JsonObject { ["error"] = 404 };
				}
			}

			int error = answer["error"] != null ? (int)answer["error"] : 0;
			Console.WriteLine(error == 0 ? string.Format("{0} {1} {2}", request.HttpMethod, path, status) : string.Format("{0} {1} {2} error {3}", request.HttpMethod, path, status, error));

			byte[] bytes = Encoding.UTF8.GetBytes(answer.ToJsonString());
			context_.Response.StatusCode = status;
			context_.Response.ContentType = "application/json";
			context_.Response.ContentLength64 = bytes.Length;
			context_.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context_.Response.Close();
		}

		/// <summary>
		/// Application errors are answered with HTTP 200 and {"error":code}, which is what the
		/// client's response structs read. Null when no route matches.
		/// </summary>
		JsonObject Dispatch(string path_, HttpListenerRequest request_)
		{
			foreach (var route in _routes)
			{
				Match match = route.path.Match(path_);
				if (match.Success == false)
				{
					continue;
				}

				string text = new StreamReader(request_.InputStream, Encoding.UTF8).ReadToEnd();
				try
				{
					int tokenUid = 0;
					if (route.auth && TokenUid(request_.Headers["Authorization"], out tokenUid) == false)
					{
						throw new ErrorAnswer(ERROR_TOKEN);
					}

					JsonElement body;
					try { body = JsonDocument.Parse(text).RootElement; }
					catch (JsonException) { throw new BadBody(); }
					if (body.ValueKind != JsonValueKind.Object)
					{
						throw new BadBody();
					}

					return route.handler(body, route.auth ? FindUser(match, body, tokenUid) : null);
				}
				catch (BadBody) { return new JsonObject { ["error"] = ERROR_BODY }; }
				catch (ErrorAnswer e) { return new JsonObject { ["error"] = e.code }; }
			}

			return null;
		}

		bool TokenUid(string header_, out int uid_)
		{
			uid_ = 0;
			if (header_ == null || header_.StartsWith("Bearer ") == false)
			{
				return false;
			}

			string token = header_.Substring(7);
			long exp;
			return _expByToken.TryGetValue(token, out exp) && exp > Now() && _uidByToken.TryGetValue(token, out uid_);
		}

		/// <summary>
		/// The user is the uid in the path (/user/{uid}/...; unknown gives 1001), else the body's
		/// "uid" (game end, shop buys) when it names a stored user, else the token's owner (the
		/// client's saved uid may be 0 or from an earlier run of this server).
		/// </summary>
		User FindUser(Match match_, JsonElement body_, int tokenUid_)
		{
			int uid = tokenUid_;
			if (match_.Groups.Count > 1)
			{
				uid = int.Parse(match_.Groups[1].Value);
			}
			else if (body_.TryGetProperty("uid", out _) && _users.ContainsKey(Int(body_, "uid")))
			{
				uid = Int(body_, "uid");
			}

			User user;
			if (_users.TryGetValue(uid, out user) == false)
			{
				throw new BadBody();
			}
			return user;
		}

		#region Handlers

		/// <summary>
		/// One uid per device_id. A facebook_id other than "0" is kept on the user, and a later
		/// verify with it (from any device) returns that user and ties the device to it.
		/// </summary>
		JsonObject Verify(JsonElement b, User unused)
		{
			string deviceID = Str(b, "device_id");
			if (deviceID.Length == 0)
			{
				throw new BadBody();
			}
			JsonElement f;
			string facebookID = b.TryGetProperty("facebook_id", out f) && f.ValueKind == JsonValueKind.String ? f.GetString() : "";
			bool hasFacebook = facebookID.Length > 0 && facebookID != "0";

			User user = null;
			if (hasFacebook)
			{
				foreach (var x in _users.Values)
				{
					if (x.facebook_id == facebookID) { user = x; break; }
				}
			}
			int uid;
			if (user == null && _uidByDevice.TryGetValue(deviceID, out uid))
			{
				user = _users[uid];
			}

			bool isNew = user == null;
			if (isNew)
			{
				user = new User { uid = _users.Count + 1, reg_date = Now() };
				_users[user.uid] = user;
			}
			_uidByDevice[deviceID] = user.uid;
			if (hasFacebook)
			{
				user.facebook_id = facebookID;
			}
			user.login_date = Now();

			int now = Now();
			string token = Utf8Base64("{\"alg\":\"HS256\",\"typ\":\"JWT\"}") + "." + Utf8Base64(string.Format("{{\"iat\":{0},\"exp\":{1}}}", now, now + TOKEN_SECONDS)) + "." + Base64Url(RandomNumberGenerator.GetBytes(32));
			_uidByToken[token] = user.uid;
			_expByToken[token] = now + TOKEN_SECONDS;

			return new JsonObject { ["access_token"] = token, ["uid"] = user.uid, ["newmember"] = isNew ? 1 : 0 };
		}

		/// A client older than CONFIG_VERSION is told to update.
		JsonObject Config(JsonElement b, User unused)
		{
			int version = Int(b, "version");
			var config = new JsonObject
			{
				["version"] = CONFIG_VERSION,
				["force_update"] = version < CONFIG_VERSION ? 1 : 0,
				["title"] = "Update",
				["message"] = string.Format("Version {0} is available.", CONFIG_VERSION),
				["link"] = "https://store.example/app",
			};
			return new JsonObject { ["config"] = config, ["data_ver"] = DataVer() };
		}

		/// Stores the counters the client sends and answers them.
		JsonObject UserUpdate(JsonElement b, User u)
		{
			u.coin = Int(b, "coin");
			u.level = Int(b, "level");
			u.jewel = Int(b, "jewel");
			u.life_time = Int(b, "life_time");
			return new JsonObject { ["user"] = UserJson(u) };
		}

		JsonObject FurnitureSet(JsonElement b, User u)
		{
			int coin = Int(b, "coin");
			var read = new Dictionary<string, JsonNode>();
			foreach (JsonElement e in Get(b, "furniture", JsonValueKind.Array).EnumerateArray())
			{
				if (e.ValueKind != JsonValueKind.Object) throw new BadBody();
				// FurnitureParamSpec {episode, furniture_id, type}: the type chosen for one furniture.
				int episode = Int(e, "episode"), furnitureID = Int(e, "furniture_id"), type = Int(e, "type");
				read[episode + ":" + furnitureID] = new JsonObject { ["episode"] = episode, ["furniture_id"] = furnitureID, ["type"] = type };
			}
			foreach (var pair in read)
			{
				u.furniture[pair.Key] = pair.Value;
			}
			u.coin = coin;
			return new JsonObject { ["furniture"] = FurnitureJson(u), ["data_ver"] = DataVer() };
		}

		JsonObject GameEnd(JsonElement b, User u)
		{
			int level = Int(b, "level"), coin = Int(b, "coin"), jewel = Int(b, "jewel"), lifeTime = Int(b, "life_time");
			Counts(b, "item", "item_id", u.items, false);
			Counts(b, "booster", "booster_id", u.boosters, false);
			u.level = level;
			u.coin = coin;
			u.jewel = jewel;
			u.life_time = lifeTime;
			return new JsonObject { ["item"] = CountsJson(u.items, "item_id"), ["booster"] = CountsJson(u.boosters, "booster_id"), ["data_ver"] = DataVer() };
		}

		JsonObject ShopInfo(JsonElement b, User u)
		{
			var list = new JsonArray();
			for (int id = 1; id <= PRICE_TIERS.Length; id++)
			{
				list.Add(Product(id));
			}
			return new JsonObject { ["list"] = list, ["data_ver"] = DataVer() };
		}

		/// <summary>
		/// The store stand-in's receipt is JSON {"productId":..,"orderId":..}; it must name the
		/// product of the id sent. Then its jewels are added to the jewel count sent and the
		/// payment is counted.
		/// </summary>
		JsonObject ShopJewel(JsonElement b, User u)
		{
			int id = Int(b, "id"), jewel = Int(b, "jewel"), coin = Int(b, "coin"), level = Int(b, "level");
			string purchase = Str(b, "purchase");
			string productID = null;
			try
			{
				JsonElement receipt = JsonDocument.Parse(purchase).RootElement;
				productID = Str(receipt, "productId");
			}
			catch (Exception) { }
			if (id < 1 || id > PRICE_TIERS.Length || productID != (string)Product(id)["product_id"])
			{
				throw new ErrorAnswer(ERROR_RECEIPT);
			}

			Counts(b, "item", "item_id", u.items, false);
			Counts(b, "booster", "booster_id", u.boosters, false);
			JsonObject product = Product(id);
			u.coin = coin;
			u.level = level;
			u.jewel = jewel + (int)product["jewel"];
			u.pay_total = Math.Round(u.pay_total + (double)product["price"], 2);
			u.pay_cnt++;
			u.pay_date = Now();
			return new JsonObject { ["id"] = id, ["user"] = UserJson(u), ["item"] = CountsJson(u.items, "item_id"), ["booster"] = CountsJson(u.boosters, "booster_id"), ["data_ver"] = DataVer() };
		}

		/// Item or booster bought with jewels: the client sends its new count and jewel balance.
		JsonObject ShopCount(JsonElement b, User u, string name_, string idKey_, Dictionary<int, int> counts_)
		{
			int id = Int(b, idKey_), cnt = Int(b, "cnt");
			u.jewel = Int(b, "jewel");
			counts_[id] = cnt;
			return new JsonObject { [name_] = new JsonObject { [idKey_] = id, ["cnt"] = cnt }, ["data_ver"] = DataVer() };
		}

		/// <summary>
		/// Map tool: {"cmd":"load","param":{"start":s,"end":e}} gives one PacketGameInfo per level
		/// s..e, every field derived from the level number.
		/// </summary>
		JsonObject MapTool(JsonElement b, User unused)
		{
			JsonElement param = Get(b, "param", JsonValueKind.Object);
			int start = Int(param, "start"), end = Int(param, "end");
			if (Str(b, "cmd") != "load" || start < 1 || end < start)
			{
				return new JsonObject { ["result"] = "false", ["error"] = ERROR_BODY };
			}

			var game = new JsonArray();
			for (int n = start; n <= end; n++)
			{
				// 1 to 3 conditions "target,count" joined by '-', e.g. "3,8-5,1".
				var conditions = new List<string>();
				for (int i = 0; i < 1 + n % 3; i++)
				{
					conditions.Add(string.Format("{0},{1}", 1 + (n + i * 2) % 6, 5 + (n * 3 + i * 4) % 11));
				}
				var board = new string[25];
				for (int i = 0; i < board.Length; i++)
				{
					board[i] = (i * 7 + n) % 9 == 0 ? (1 + n % 8).ToString() : "0";
				}
				game.Add(new JsonObject
				{
					["gid"] = n,
					["difficulty"] = n % 10 == 0 ? 3 : n % 5 == 0 ? 2 : 1,
					["clear_condition"] = string.Join("-", conditions),
					["items"] = n % 8 * 8,
					// Booster slots open with the level: slot 0 from 3, slot 1 from 6, slot 2 from 10.
					["boosters"] = n >= 10 ? 7 : n >= 6 ? 3 : n >= 3 ? 1 : 0,
					["move_cnt"] = 20 + n % 10,
					["powerup"] = n >= 5 ? 1 : 0,
					["drop_data"] = "",
					["board_data"] = string.Join(",", board),
					["system_data"] = "0,0,0,0,0,0",
					["mission_data"] = "0,0,0,0",
				});
			}
			return new JsonObject { ["result"] = "true", ["game"] = game };
		}

		#endregion

		#region JSON

		static JsonElement Get(JsonElement b_, string key_, JsonValueKind kind_)
		{
			JsonElement value;
			if (b_.TryGetProperty(key_, out value) && value.ValueKind == kind_)
			{
				return value;
			}
			throw new BadBody();
		}

		static int Int(JsonElement b_, string key_)
		{
			int n;
			if (Get(b_, key_, JsonValueKind.Number).TryGetInt32(out n) == false)
			{
				throw new BadBody();
			}
			return n;
		}

		static string Str(JsonElement b_, string key_)
		{
			return Get(b_, key_, JsonValueKind.String).GetString();
		}

		/// Reads [{idKey:..,"cnt":..}] into counts_; a missing or null list is allowed unless required_.
		static void Counts(JsonElement b_, string key_, string idKey_, Dictionary<int, int> counts_, bool required_)
		{
			JsonElement list;
			if (required_ == false && (b_.TryGetProperty(key_, out list) == false || list.ValueKind == JsonValueKind.Null))
			{
				return;
			}
			var read = new Dictionary<int, int>();
			foreach (JsonElement e in Get(b_, key_, JsonValueKind.Array).EnumerateArray())
			{
				if (e.ValueKind != JsonValueKind.Object) throw new BadBody();
				read[Int(e, idKey_)] = Int(e, "cnt");
			}
			foreach (var pair in read)
			{
				counts_[pair.Key] = pair.Value;
			}
		}

		static JsonArray CountsJson(Dictionary<int, int> counts_, string idKey_)
		{
			var list = new JsonArray();
			foreach (var pair in counts_)
			{
				list.Add(new JsonObject { [idKey_] = pair.Key, ["cnt"] = pair.Value });
			}
			return list;
		}

		static JsonArray FurnitureJson(User u_)
		{
			var list = new JsonArray();
			foreach (JsonNode node in u_.furniture.Values)
			{
				list.Add(node.DeepClone());
			}
			return list;
		}

		static JsonObject UserJson(User u_)
		{
			return new JsonObject
			{
				["uid"] = u_.uid, ["nickname"] = u_.nickname, ["level"] = u_.level, ["stage"] = u_.stage,
				["coin"] = u_.coin, ["jewel"] = u_.jewel, ["life_time"] = u_.life_time, ["reg_date"] = u_.reg_date,
				["login_date"] = u_.login_date, ["pay_cnt"] = u_.pay_cnt, ["pay_total"] = u_.pay_total, ["pay_date"] = u_.pay_date,
			};
		}

		/// Product id_ (1-12): tier t is "st_price_tier_00t", costs t - 0.01 and gives t * 10 jewels.
		static JsonObject Product(int id_)
		{
			int tier = PRICE_TIERS[id_ - 1];
			double price = Math.Round(tier - 0.01, 2);
			return new JsonObject
			{
				["id"] = id_, ["price_tier"] = tier, ["name"] = string.Format("{0} Jewels", tier * 10), ["price"] = price,
				["product_id"] = string.Format("st_price_tier_{0:000}", tier), ["price_ori"] = price, ["jewel"] = tier * 10,
			};
		}

		static JsonArray DataVer()
		{
			return new JsonArray(new JsonObject { ["spec"] = "shop", ["version"] = 1 });
		}

		static int Now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		static string Today()
		{
			return DateTime.UtcNow.ToString("yyyy-MM-dd");
		}

		static string Utf8Base64(string text_)
		{
			return Base64Url(Encoding.UTF8.GetBytes(text_));
		}

		static string Base64Url(byte[] bytes_)
		{
			return Convert.ToBase64String(bytes_).TrimEnd('=').Replace('+', '-').Replace('/', '_');
		}

		#endregion
	}
}
