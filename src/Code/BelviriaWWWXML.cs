/*
 * Downloads an XML response with Unity's WWW and parses it into a BelviriaXML. GetXml cancels any
 * earlier request, builds the URL from base, file and query, sends a UTF-8 body when post data is
 * given, and starts a coroutine that polls once per frame. When the download is done, the
 * coroutine stores the parsed root unless there was an error or an empty body, disposes the
 * loader, and invokes the callback once. Callers read the result through GetRootXML inside that
 * callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class BelviriaWWWXML : MonoBehaviour
{
	#region VARIABLE
		
		private WWW xmlLoader;
		private	BelviriaXML rootXML;
		private bool bDownloading;
		private Coroutine retrieving;
		private string sLastURL;
	
		private System.Action xmlDoneCallback;

        System.Text.Encoding encoding = new System.Text.UTF8Encoding();
	#endregion

	#region METHOD

		void OnDestroy()
		{
			xmlLoader = null;
		}
			
		public void GetXml( string url, string sFile, string parameter, string sPostData = "" ,System.Action xmlDoneCallback = null ) 
		{	
            // Clearing this first means GetRootXML returns null until the new response has been
            // parsed.
            if (rootXML != null)
            {
                rootXML = null;
            }
			this.xmlDoneCallback = xmlDoneCallback;
			// The stopped coroutine never reaches its callback, and that callback has already been
			// replaced above.
			if (retrieving != null) StopCoroutine(retrieving);
			
			sLastURL = sFile;
			if (xmlLoader != null) {
				xmlLoader.Dispose();
				xmlLoader = null;
			}
			
			if(BelviriaGameData.showLogs) Debug.Log("[WWW_XML] GetXml : url="+url+sFile+"?"+parameter);
			// Only spaces are percent-encoded here; all other characters in parameter go into the
			// URL as given.
			parameter = parameter.Replace (" ", "%20");

            if (!string.IsNullOrEmpty(sPostData))
            {
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Content-Type", "text/json");
                headers.Add("Content-Length", sPostData.Length.ToString());

                if (BelviriaGameData.showLogs) Debug.Log( sPostData );

                // Supplying a byte body makes WWW send a POST instead of a GET.
                xmlLoader = new WWW(url + sFile + "?" + parameter, encoding.GetBytes(sPostData), headers);
            }
            else
            {
                xmlLoader = new WWW(url + sFile + "?" + parameter);
            }
            bDownloading = true;
			retrieving = StartCoroutine(RetrievingData());
		}

		public string GetLastURL( )
		{
			return sLastURL;
		}

		public BelviriaXML GetRootXML()
		{
			return rootXML;
		}

		private IEnumerator RetrievingData()
		{
			bool bError = false;
			if(BelviriaGameData.showLogs) Debug.Log("[WWW_XML] Retrieving Data : "+sLastURL);
			while( bDownloading )
			{
				// OnDestroy can null the loader; the loop then ends without an error flag, so the
				// callback still runs with rootXML null.
				if (xmlLoader == null)
				{
					if(BelviriaGameData.showLogs) Debug.Log("[WWW_XML] Retrieving Data : xml_loading is null");
					bDownloading = false;
				} else if( xmlLoader.isDone ) {
					bDownloading = false;
					if( xmlLoader.error == null )
					{
						if(BelviriaGameData.showLogs) Debug.Log(xmlLoader.text);
						// Malformed XML throws from the parser and ends the coroutine before the
						// callback runs.
						if(!string.IsNullOrEmpty(xmlLoader.text)) rootXML = new BelviriaXML(xmlLoader.text);
					} else {
						bError = true;
                        if (BelviriaGameData.showLogs) Debug.Log("[WWW_XML] RetrievingData : Fail->" + xmlLoader.error);
					}
					xmlLoader.Dispose();
					xmlLoader = null;
				}
				
				yield return null;
			}
			if(BelviriaGameData.showLogs) Debug.Log("[WWW_XML] Retrieving Data : Done bError="+bError);
			if(!bError)
			{
				if(BelviriaGameData.showLogs) Debug.Log("[WWW_XML] RetrievingData : "+sLastURL+" Completed Successfully");
			}
			
			// The callback runs on failure too, and a null rootXML is the only sign of failure it
			// can see.
			if(xmlDoneCallback != null) xmlDoneCallback();
			xmlDoneCallback = null;
			yield break;
		}
	#endregion
}
