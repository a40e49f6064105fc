/*
 * Holds named beacon regions that can be joined into one delimited string, plus a component that
 * stores itself in a static field on Awake. In the editor it can also fill its UUID field with a
 * new GUID when asked from the Inspector.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

[Serializable]
public class iBeaconRegion
{
		public string regionName;
		public string UUID;
		public iBeaconRegion ()
		{
		}
		public override string ToString ()
		{
				return UUID + ":" + regionName;
		}
		/// <summary>
		/// Joins each region as UUID:name with semicolons between entries and none at the end, so
		/// two regions give "u1:a;u2:b" and an empty array gives an empty string.
		/// </summary>
		public static string regionsToString (iBeaconRegion[] regions)
		{
				string str = string.Empty;
				
				for (int i = 0; i < regions.Length; i++) {
						str += regions [i].ToString ();
						if (i < regions.Length - 1)
								str += ";";
				}
				return str;
		}
}

[ExecuteInEditMode]
public class iBeaconServer : MonoBehaviour
{
		public bool m_generate;
	
		public string m_uuid;
		public string m_identifier;
		public int m_major;
		public int m_minor;
		private static iBeaconServer m_instance;
	
#region advertisement related
		private void Awake ()
		{
				m_instance = this;
		}

		void Start ()
		{

		}
	
		public static void Init ()
		{

		}

		void Update ()
		{
				// Because the class runs in edit mode, ticking m_generate in the Inspector writes
				// one new GUID and clears the flag so it does not repeat each frame.
				if (Application.isEditor && m_generate) {
						m_generate = false;
						m_uuid = Guid.NewGuid ().ToString ();
				}
	
		}

		public static void Transmit ()
		{
	
		}

		public static void StopTransmit ()
		{

		}

		#endregion
}
