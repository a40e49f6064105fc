/*
 * On wake, copies the PropertyBag string out of the user's stored JSON into usertextpropertybag;
 * with empty stored JSON, nothing changes.
 */
using UnityEngine;
using System.Collections;
using MiniJSON;

public class user_getpropertybag : MonoBehaviour
{
	void Awake ()
	{
		if (overallinterface.userpropertybag != string.Empty) {
			var slurpyProps = (IDictionary)Json.Deserialize (overallinterface.userpropertybag);
			// Reset first, so a missing or null key leaves it empty rather than keeping its
			// earlier value.
			overallinterface.usertextpropertybag = string.Empty;
		
			try {
				// Null JSON or a non-string value throws here and ends in the catch.
				if (slurpyProps ["PropertyBag"] != null) {
					overallinterface.usertextpropertybag = (string)slurpyProps ["PropertyBag"];
				}
			} catch {
				overallinterface.usertextpropertybag = string.Empty;
			}
		}
	}
}
