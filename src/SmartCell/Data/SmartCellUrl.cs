/*
 * Loads name-to-URL pairs from an XML file in the Resources folder next to the running assembly
 * and lets callers look up a URL by name. The constructor streams the file once. Each URL element
 * with non-empty Name and Path attributes becomes a SmartCellUrl in UrlList. GetUrl then searches
 * that list. A read failure is logged and shown in a dialog rather than thrown, so construction
 * always completes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace SmartCell.Data
{
    public class SmartCellUrls
    {
        /// <summary>
        /// Filled only by the constructor. It stays empty, or holds only the entries read before an
        /// error, if the file is missing or malformed, because the exception is caught.
        /// </summary>
        public List<SmartCellUrl> UrlList = new List<SmartCellUrl>( );

        public SmartCellUrls( )
        {
            // Resolves the file relative to the folder of the executing assembly, not the process
            // working directory.
            var xmlPath = Path.GetDirectoryName( Assembly.GetExecutingAssembly( ).Location ) + "/Resources" + @"\SmartCellUrl.xml";
            try
            {
                using( var xmlReader = new XmlTextReader( xmlPath ) )
                {
                    // With a null resolver the reader does not fetch external resources such as
                    // DTDs referenced by the document.
                    xmlReader.XmlResolver = null;

                    while( xmlReader.Read( ) )
                    {
                        // Read visits every node, including end tags. A URL element with a
                        // separate end tag also matches on that end tag, but an end tag carries no
                        // attributes, so name stays empty and it is skipped.
                        if( xmlReader.Name.Equals( "URL" ) )
                        {
                            var name = string.Empty;
                            var path = string.Empty;

                            var nameAttr = xmlReader.GetAttribute( "Name" );
                            if( nameAttr is string )
                                name = nameAttr;

                            var pathAttr = xmlReader.GetAttribute( "Path" );
                            if( pathAttr is string )
                                path = pathAttr;

                            // Entries missing either attribute, or with an empty value, are
                            // dropped without any message.
                            if( !name.Equals( string.Empty ) && !path.Equals( string.Empty ) )
                            {
                                var smartcellUrl = new SmartCellUrl( name, path );
                                if( smartcellUrl is not null )
                                    UrlList.Add( smartcellUrl );
                            }
                        }
                    }
                }
            }
            catch( Exception ex )
            {
                // Reports the failure to the log and to the user. Entries added before the
                // exception stay in UrlList.
                SELTETIA.Helpers.WriteErrorLog( ex, "" );
                _ = new QuadeTo.ModalDialog( $"{QuadeTo.Properties.Resources.ErrorMessage_000}\n{ex.Message}", QuadeTo.Properties.Resources.ErrorMessage_000 );
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name. With duplicate names the first one loaded
        /// wins, and an unknown name returns null.
        /// </summary>
        public string GetUrl( string name )
        {
            return UrlList.Cast<SmartCellUrl>( )
                           .Where( url => url.Name == name )
                           .Select( url => url.Url )
                           .FirstOrDefault( );
        }

        public class SmartCellUrl
        {
            public string Name
            {
                get;
                set;
            }

            public string Url
            {
                get;
                set;
            }

            public SmartCellUrl( )
            {
            }

            public SmartCellUrl( string name,
                                 string url )
            {
                Name = name;
                Url = url;
            }
        }
    }
}
