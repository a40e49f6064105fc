/*
 * A serializable wrapper around a single string field named emails.
 */
using System;

namespace UnityShared.ServerData
{
	[Serializable]
	public class EmailCarrier
    {
        public string emails;        
    }

}
