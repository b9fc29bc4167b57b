// Stand-in for Microsoft.Azure.Mobile.Client (namespace Microsoft.WindowsAzure.MobileServices, not
// served by any registry), with the members MeldaRa calls. It talks HTTP to the backend through the
// handlers the app passes: a table is read whole with GET /tables/{Type} and Where, Skip and Select
// are applied here, at most 50 rows a query as the service pages; InsertAsync POSTs and copies the
// answer back into the object, UpdateAsync PATCHes and DeleteAsync DELETEs /tables/{Type}/{id};
// InvokeApiAsync GETs /api/{name}. An answer that is not 2xx throws
// MobileServiceInvalidOperationException. JSON uses the models' JsonProperty names and "id".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Microsoft.WindowsAzure.MobileServices
{
	public static class CurrentPlatform
	{
		public static void Init()
		{
		}
	}

	/// <summary>
	/// This attribute has no effect here. Updates and deletes send no If-Match version header, so
	/// they never fail on a version conflict as the real client's can.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class VersionAttribute : Attribute
	{
	}

	public class MobileServiceInvalidOperationException : InvalidOperationException
	{
		public MobileServiceInvalidOperationException(string message, HttpRequestMessage request, HttpResponseMessage response)
			: base(message)
		{
			Request = request;
			Response = response;
		}

		public HttpRequestMessage Request { get; private set; }
		public HttpResponseMessage Response { get; private set; }
	}

	public interface IMobileServiceTableQuery<T>
	{
		IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector);
		IMobileServiceTableQuery<T> Skip(int count);
		Task<List<T>> ToListAsync();
		Task<IEnumerable<T>> ToEnumerableAsync();
	}

	public interface IMobileServiceTable<T>
	{
		IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate);
		Task InsertAsync(T instance);
		Task UpdateAsync(T instance);
		Task DeleteAsync(T instance);
		Task RefreshAsync(T instance);
	}

	public class MobileServiceClient : IDisposable
	{
		/// <summary>The service's page: a query answers at most this many rows.</summary>
		public const int PageSize = 50;

		internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			ContractResolver = new IdContractResolver(),
			NullValueHandling = NullValueHandling.Include,
		};

		private readonly HttpClient _Http;

		public MobileServiceClient(string mobileAppUri) : this(mobileAppUri, new HttpMessageHandler[0])
		{
		}

		public MobileServiceClient(string mobileAppUri, params HttpMessageHandler[] handlers)
		{
			MobileAppUri = new Uri(mobileAppUri.EndsWith("/") ? mobileAppUri : mobileAppUri + "/");
			_Http = new HttpClient(CreatePipeline(handlers), true) { BaseAddress = MobileAppUri };
			_Http.DefaultRequestHeaders.Add("ZUMO-API-VERSION", "2.0.0");
		}

		public Uri MobileAppUri { get; private set; }

		private static HttpMessageHandler CreatePipeline(HttpMessageHandler[] handlers)
		{
			HttpMessageHandler lInner = new HttpClientHandler();
			if (handlers == null)
				return lInner;
			foreach (var lHandler in handlers.Reverse())
			{
				var lDelegating = lHandler as DelegatingHandler;
				if (lDelegating == null)
				{
					lInner = lHandler;
					continue;
				}
				lDelegating.InnerHandler = lInner;
				lInner = lDelegating;
			}
			return lInner;
		}

		public IMobileServiceTable<T> GetTable<T>()
		{
			return new MobileServiceTable<T>(this, typeof(T).Name);
		}

		public async Task<T> InvokeApiAsync<T>(string apiName, HttpMethod method, IDictionary<string, string> parameters)
		{
			string lQuery = parameters == null || parameters.Count == 0 ? "" :
				"?" + string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
			string lAnswer = await SendAsync(method, "api/" + apiName + lQuery, null);
			return JsonConvert.DeserializeObject<T>(lAnswer, JsonSettings);
		}

		internal async Task<string> SendAsync(HttpMethod method, string path, string json)
		{
			var lRequest = new HttpRequestMessage(method, path);
			if (json != null)
				lRequest.Content = new StringContent(json, Encoding.UTF8, "application/json");
			HttpResponseMessage lResponse = await _Http.SendAsync(lRequest);
			string lBody = await lResponse.Content.ReadAsStringAsync();
			if (!lResponse.IsSuccessStatusCode)
				throw new MobileServiceInvalidOperationException(
					"The request could not be completed.  (" + lResponse.ReasonPhrase + ") " + lBody, lRequest, lResponse);
			return lBody;
		}

		public void Dispose()
		{
			_Http.Dispose();
		}

		/// <summary>Maps a property named Id to "id", as the service's tables name it.</summary>
		private class IdContractResolver : DefaultContractResolver
		{
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
			{
				JsonProperty lProperty = base.CreateProperty(member, memberSerialization);
				if (string.Equals(lProperty.PropertyName, "id", StringComparison.OrdinalIgnoreCase))
					lProperty.PropertyName = "id";
				return lProperty;
			}
		}
	}

	internal class MobileServiceTable<T> : IMobileServiceTable<T>
	{
		private readonly MobileServiceClient _Client;
		private readonly string _Name;

		public MobileServiceTable(MobileServiceClient client, string name)
		{
			_Client = client;
			_Name = name;
		}

		internal async Task<List<T>> ReadAllAsync()
		{
			string lAnswer = await _Client.SendAsync(HttpMethod.Get, "tables/" + _Name, null);
			return JsonConvert.DeserializeObject<List<T>>(lAnswer, MobileServiceClient.JsonSettings) ?? new List<T>();
		}

		private static string GetId(T instance)
		{
			JObject lJson = JObject.FromObject(instance, JsonSerializer.Create(MobileServiceClient.JsonSettings));
			JToken lId;
			if (!lJson.TryGetValue("id", out lId) || lId.Type == JTokenType.Null || string.IsNullOrEmpty(lId.ToString()))
				throw new ArgumentException("The item has no id.");
			return lId.ToString();
		}

		private static void CopyInto(string json, T instance)
		{
			if (!string.IsNullOrWhiteSpace(json))
				JsonConvert.PopulateObject(json, instance, MobileServiceClient.JsonSettings);
		}

		/// <summary>
		/// The real client sends the predicate to the service as an OData $filter. This stub
		/// compiles it and filters locally after reading the whole table, so predicates the service
		/// could not translate still work here.
		/// </summary>
		public IMobileServiceTableQuery<T> Where(Expression<Func<T, bool>> predicate)
		{
			Func<T, bool> lTest = predicate.Compile();
			return new MobileServiceTableQuery<T>(async () => (await ReadAllAsync()).Where(lTest), 0);
		}

		public async Task InsertAsync(T instance)
		{
			JObject lJson = JObject.FromObject(instance, JsonSerializer.Create(MobileServiceClient.JsonSettings));
			JToken lId;
			if (lJson.TryGetValue("id", out lId) && (lId.Type == JTokenType.Null || string.IsNullOrEmpty(lId.ToString())))
				lJson.Remove("id");
			CopyInto(await _Client.SendAsync(HttpMethod.Post, "tables/" + _Name, lJson.ToString()), instance);
		}

		public async Task UpdateAsync(T instance)
		{
			string lJson = JsonConvert.SerializeObject(instance, MobileServiceClient.JsonSettings);
			CopyInto(await _Client.SendAsync(HttpMethod.Patch, "tables/" + _Name + "/" + Uri.EscapeDataString(GetId(instance)), lJson), instance);
		}

		public async Task DeleteAsync(T instance)
		{
			await _Client.SendAsync(HttpMethod.Delete, "tables/" + _Name + "/" + Uri.EscapeDataString(GetId(instance)), null);
		}

		public async Task RefreshAsync(T instance)
		{
			CopyInto(await _Client.SendAsync(HttpMethod.Get, "tables/" + _Name + "/" + Uri.EscapeDataString(GetId(instance)), null), instance);
		}
	}

	internal class MobileServiceTableQuery<T> : IMobileServiceTableQuery<T>
	{
		private readonly Func<Task<IEnumerable<T>>> _Rows;
		private readonly int _Skip;

		public MobileServiceTableQuery(Func<Task<IEnumerable<T>>> rows, int skip)
		{
			_Rows = rows;
			_Skip = skip;
		}

		/// <summary>
		/// The projection runs locally on rows already fetched, whereas the real client asks the
		/// service for the selected fields only.
		/// </summary>
		public IMobileServiceTableQuery<U> Select<U>(Expression<Func<T, U>> selector)
		{
			Func<T, U> lSelect = selector.Compile();
			int lSkip = _Skip;
			var lRows = _Rows;
			return new MobileServiceTableQuery<U>(async () => (await lRows()).Skip(lSkip).Select(lSelect), 0);
		}

		public IMobileServiceTableQuery<T> Skip(int count)
		{
			return new MobileServiceTableQuery<T>(_Rows, _Skip + count);
		}

		public async Task<List<T>> ToListAsync()
		{
			return (await _Rows()).Skip(_Skip).Take(MobileServiceClient.PageSize).ToList();
		}

		public async Task<IEnumerable<T>> ToEnumerableAsync()
		{
			return await ToListAsync();
		}
	}
}

namespace Microsoft.WindowsAzure.MobileServices.Sync
{
	/// <summary>
	/// This interface declares no members, unlike the real sync table interface, so code can only
	/// name the type.
	/// </summary>
	public interface IMobileServiceSyncTable<T>
	{
	}
}
