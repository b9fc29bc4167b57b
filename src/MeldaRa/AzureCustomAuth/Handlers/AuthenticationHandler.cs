using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using Microsoft.WindowsAzure.MobileServices;
using System.Threading;

namespace MeldaRa.AzureCustomAuth.Handlers
{
	/// <summary>
	/// Implements a delegating handler to intercept responses, record any error
	/// reported by the server and store a returned access token.
	/// </summary>
	public class AuthenticationHandler : DelegatingHandler
	{
		/// <summary>
		/// Last error reported in a response.
		/// </summary>
		public string error = "";

		protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			var response = await base.SendAsync(request, cancellationToken);

			// A non-success status throws here, before the body is read, so no error or token is
			// taken from such a response.
			response.EnsureSuccessStatusCode();

			// A body that is not a JSON object is caught and logged, and the response is still
			// returned.
			try
			{
				String lResponse = await response.Content.ReadAsStringAsync();
				JObject lJson = JObject.Parse(lResponse);

				/** error */
				JToken lErrors = "";
				// The last error is kept until another response contains one; a response without
				// an error does not clear it.
				if( lResponse.Contains("error") && lJson.TryGetValue("error", out lErrors) )
					this.error = lErrors.ToString();

				/** token */
				JToken lToken = "";
				// Any response with a "token" field replaces the stored token and saves the
				// session.
				if( lJson.TryGetValue("token", out lToken) )
					SaveAuthenticationToken( lToken.ToString() );
		
			} catch( System.Exception e)
			{
				Console.WriteLine(e.ToString());
			}

			return response;
		}

		private void SaveAuthenticationToken( String token )
		{
			AccountService.Instance.AuthenticationToken = token;
			AccountService.Instance.SaveSession();
		}

	}
}
