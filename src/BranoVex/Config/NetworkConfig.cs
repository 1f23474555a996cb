/*
 * Serialized network settings: a default server connection type, auth URLs per environment, the
 * packet id type, and lag and compression flags. GetAuthURL maps a connection type to one AuthUrl
 * field and uses the configured ConnectionType when given None.
 */
using BranoVex.Network.Packets;
using System;
using UnityEngine;

using BranoVex.Network;

namespace BranoVex.Config
{
    // when making changes please document changes in Documentation/Configuration.md
    [Serializable]
    public class NetworkConfig
    {
        public ServerConnectionType ConnectionType;

        /// <summary>
        /// One URL string per environment and region, selected by GetAuthURL.
        /// </summary>
        [Serializable]
        public class AuthUrl
        {
			public string Local;
			public string Dev;
			public string QA;
			public string StageUSEast;
			public string StageUSWest;
			public string StageEUWest;
			public string StageEUCentral;
			public string StageAPSouthEast;
			public string Production;
			public string ProdUSEast;
			public string ProdUSWest;
			public string ProdEUWest;
			public string ProdEUCentral;
            public string ProdAPSouthEast;
            public string ProdMumbai;
        }

        public AuthUrl authUrl;
        public PacketIdType PacketIdType;
        public bool EmulateLag = false;
		public bool StreamCompression = true;

        /// <summary>
        /// Callers may omit the argument to get the URL for the configured ConnectionType.
        /// </summary>
        public string GetAuthURL(ServerConnectionType connectionType = ServerConnectionType.None)
        {
            // None means use the default; if ConnectionType is also None, the switch throws.
            var cType = connectionType == ServerConnectionType.None ? ConnectionType : connectionType;
            
            switch (cType)
            {
                // Reached only when both the argument and ConnectionType are None.
                case ServerConnectionType.None:
                    throw new UnsupportedConnectionType();
                case ServerConnectionType.DEV:
				return authUrl.Dev;
				case ServerConnectionType.QA:
				return authUrl.QA;
				case ServerConnectionType.STAGE_AP_SOUTHEAST:
				return authUrl.StageAPSouthEast;
				case ServerConnectionType.STAGE_USA_EAST:
				return authUrl.StageUSEast;
				case ServerConnectionType.STAGE_USA_WEST:
				return authUrl.StageUSWest;
				case ServerConnectionType.STAGE_EU_WEST:
				return authUrl.StageEUWest;
				case ServerConnectionType.STAGE_EU_CENTRAL:
				return authUrl.StageEUCentral;
				// PROD maps to the general Production URL, not to any regional Prod field.
				case ServerConnectionType.PROD:
				return authUrl.Production;
				case ServerConnectionType.LOCAL_TEST:
				return authUrl.Local;
				case ServerConnectionType.PROD_AP_SOUTHEAST:
				return authUrl.ProdAPSouthEast;
				case ServerConnectionType.PROD_USA_EAST:
				return authUrl.ProdUSEast;
				case ServerConnectionType.PROD_USA_WEST:
				return authUrl.ProdUSWest;
				case ServerConnectionType.PROD_EU_WEST:
				return authUrl.ProdEUWest;
				case ServerConnectionType.PROD_EU_CENTRAL:
				return authUrl.ProdEUCentral;
				case ServerConnectionType.PROD_MUMBAI:
				return authUrl.ProdMumbai;
				// Any ServerConnectionType value without a case above throws instead of returning
				// a URL.
				default:
                    throw new UnsupportedConnectionType();
            }
        }

        /// <summary>
        /// Thrown by GetAuthURL for None or unmapped connection types; it carries no message.
        /// </summary>
        public class UnsupportedConnectionType: Exception{}
    }
}
