/*
 * Wraps calls to a JSON web service that replies with a list of strings. The getData overloads
 * issue GET requests on one shared HttpClient with a one-minute timeout, optionally appending user
 * name, password and panel identifier as path segments. On any failure they return null and keep
 * the exception message for GetStatus. The fnGetUsage and fnNewUser methods fill an
 * apiclassToolUsage object with fixed admin, branding and locale fields plus caller values, POST
 * it as JSON, and return the decoded list. They return null for a non-OK status, or a one-item
 * list starting with <ERROR> on an exception. Dispose releases the shared client.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace SmartCell.Data
{
    public class classDataFeed : IDisposable
    {
        /// <summary>
        /// Holds the message of the most recent exception from a getData call. It is never cleared,
        /// so after a later success it still shows the old message.
        /// </summary>
        private string sStatus = "";
        HttpClient myclient;

        public classDataFeed( )
        {
            myclient = new HttpClient( );
            myclient.Timeout = TimeSpan.FromMinutes( 1L );
            // The bitwise OR adds TLS 1.2 to the process-wide protocol set while keeping protocols
            // already enabled. This affects every connection in the process, not only this client.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
        }

        public async Task<List<string>> getData( string url )
        {
            try
            {
                // Network errors, timeouts, non-success statuses (GetStringAsync throws on these)
                // and invalid JSON are all caught and become a null result. A body of the JSON
                // literal null also yields null.
                return JsonConvert.DeserializeObject<List<string>>( await myclient.GetStringAsync( url ) );
            }
            catch( Exception ex )
            {
                sStatus = ex.Message;
                return null;
            }
        }

        public string GetStatus( )
        {
            return sStatus;
        }

        public async Task<List<string>> getData( string url,
                                                 string UserName,
                                                 string Password )
        {
            try
            {
                // Each credential is escaped as a single path segment. For example, url "svc",
                // user "a b" and password "x/y" give "svc/a%20b/x%2Fy", so a slash in the password
                // cannot create an extra segment.
                return JsonConvert.DeserializeObject<List<string>>( await myclient.GetStringAsync( url + "/" + Uri.EscapeDataString( UserName ) + "/" + Uri.EscapeDataString( Password ) ) );
            }
            catch( Exception ex )
            {
                sStatus = ex.Message;
                return null;
            }
        }

        public async Task<List<string>> getData( string url,
                                                 string UserName,
                                                 string Password,
                                                 string PanelIdent )
        {
            try
            {
                // PanelIdent is appended without escaping, unlike the credentials, so the caller
                // must pass a value that is already a valid path segment.
                return JsonConvert.DeserializeObject<List<string>>( await myclient.GetStringAsync( url + "/" + Uri.EscapeDataString( UserName ) + "/" + Uri.EscapeDataString( Password ) + "/" + PanelIdent ) );
            }
            catch( Exception ex )
            {
                sStatus = ex.Message;
                return null;
            }
        }

        public async Task<List<string>> fnGetUsage( string url,
                                                    string UserName,
                                                    string eMail = "",
                                                    string HashTag = "",
                                                    bool Updates = false )
        {
            List<string> retVal = null;

            // The request body is built field by field. Admin credentials, company, branding,
            // locale and version are fixed, and the caller supplies the user name, email, hash tag
            // and notification flag.
            apiclassToolUsage cToolUsage = new apiclassToolUsage( );

            cToolUsage.admin_name = "EMSREG";

            cToolUsage.admin_pw = "<ADMIN_PASSWORD>";

            cToolUsage.user_name = UserName;
            cToolUsage.email = eMail;

            cToolUsage.user_company = "TELLERA Ltd";
            cToolUsage.branding = "TELLERA";
            cToolUsage.locale = "en";

            cToolUsage.version = "1.0";

            cToolUsage.hash_tag = HashTag;

            cToolUsage.update_notifications = Updates;

            try
            {
                // A new client is created for each call instead of using myclient, so the
                // one-minute timeout from the constructor does not apply here and HttpClient's
                // default timeout does.
                HttpClient client = new HttpClient( );

                // Convert to JSON
                string json = JsonConvert.SerializeObject( cToolUsage );

                HttpResponseMessage webReply = await client.PostAsync( url, new StringContent( json, Encoding.UTF8, "application/json" ) );

                // Only status 200 counts as success. Any other status, including other 2xx codes,
                // leaves retVal null without reading the body.
                if( webReply.StatusCode == HttpStatusCode.OK )
                {
                    // Respose jSonConvert to List<String>
                    List<string> jsonResult = JsonConvert.DeserializeObject<List<string>>( await webReply.Content.ReadAsStringAsync( ) );

                    // If the body is the JSON literal null, jsonResult is null and ToList throws.
                    // The catch below then turns that into an <ERROR> entry.
                    retVal = jsonResult.ToList( );
                }
            }
            catch( Exception ex )
            {
                // Errors are reported in-band. Callers must check both for null and for a first
                // entry beginning with <ERROR>.
                retVal = new List<string>( );
                retVal.Add( "<ERROR>" + ex.Message );
            }

            return retVal;
        }

        public async Task<List<string>> fnNewUser( string url,
                                                   string UserName = "",
                                                   string eMail = "",
                                                   bool Notifications = false )
        {
            List<string> retVal = null;

            apiclassToolUsage cToolUsage = new apiclassToolUsage( );

            cToolUsage.admin_name = "EMSREG";

            cToolUsage.admin_pw = "<ADMIN_PASSWORD>";

            cToolUsage.branding = "TELLERA";
            cToolUsage.locale = "en";

            cToolUsage.user_company = "TELLERA Ltd";
            cToolUsage.email = eMail;

            cToolUsage.version = "1.0";

            cToolUsage.user_name = UserName;
            // New-user requests send an empty hash tag, whatever the caller has.
            cToolUsage.hash_tag = "";

            cToolUsage.update_notifications = Notifications;
            try
            {
                HttpClient client = new HttpClient( );

                // Convert to JSON
                string json = JsonConvert.SerializeObject( cToolUsage );
                HttpResponseMessage webReply = await client.PostAsync( url, new StringContent( json, Encoding.UTF8, "application/json" ) );

                if( webReply.StatusCode == HttpStatusCode.OK )
                {
                    // Respose jSonConvert to List<String>
                    List<string> jsonResult = JsonConvert.DeserializeObject<List<string>>( await webReply.Content.ReadAsStringAsync( ) );

                    retVal = jsonResult.ToList( );
                }
            }
            catch( Exception ex )
            {
                retVal = new List<string>( );
                retVal.Add( "<ERROR>" + ex.Message );
            }

            return retVal;
        }

        /// <summary>
        /// The caller's object is sent as given, with only its admin name and password overwritten,
        /// so the caller's instance is modified by this call.
        /// </summary>
        public async Task<List<string>> fnNewUser( string url,
                                                      apiclassToolUsage oT )
        {
            List<string> retVal = null;

            oT.admin_name = "EMSREG";

            oT.admin_pw = "<ADMIN_PASSWORD>";

            try
            {
                HttpClient client = new HttpClient( );

                // Convert to JSON
                string json = JsonConvert.SerializeObject( oT );
                HttpResponseMessage webReply = await client.PostAsync( url, new StringContent( json, Encoding.UTF8, "application/json" ) );

                if( webReply.StatusCode == HttpStatusCode.OK )
                {
                    // Respose jSonConvert to List<String>
                    List<string> jsonResult = JsonConvert.DeserializeObject<List<string>>( await webReply.Content.ReadAsStringAsync( ) );

                    retVal = jsonResult.ToList( );
                }
            }
            catch( Exception ex )
            {
                // This overload adds a space after <ERROR>, unlike the other two, so callers
                // should test only for the <ERROR> prefix.
                retVal = new List<string>
                {
                    "<ERROR> " + ex.Message
                };
            }

            return retVal;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// disposedValue makes repeated calls no-ops. When disposing is false nothing is released,
        /// because the only resource held is the managed client.
        /// </summary>
        protected virtual void Dispose( bool disposing )
        {
            if( disposedValue )
                return;

            if( disposing )
                myclient.Dispose( );

            disposedValue = true;
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose( )
        {
            Dispose( true );
            GC.SuppressFinalize( this );
        }
        #endregion
    }
}
