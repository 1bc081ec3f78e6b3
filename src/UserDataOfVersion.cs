/*
 * Tracks, per spec type, the version the server reports and the version the client last synced, to
 * decide whether spec data such as the jewel shop must be fetched again. SpecVersionUserData keeps
 * a list of SpecVersionUserDataSpec entries built by ParseData. UpdateServerVersionData refreshes
 * server versions, and UpdateVersionSyncData marks a type as synced. Spec names map to E_SpecType,
 * and only the shop name is recognised.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
	public class SpecVersionUserData
	{
        private const string SPEC_TYPE_JEWEL_SHOP = "shop";

		private List<SpecVersionUserDataSpec> _versionList = new List<SpecVersionUserDataSpec>();

        public SpecVersionUserData()
        {
        }

        public void ParseData(SpecVersionParamData[] speclist_)
        {
			// A null list returns early, leaving the version list as it was.
			if(speclist_ == null)
			{
				return;
			}

			int len = speclist_.Length;

			for (int i = 0; i < len; ++i)
			{
				var userVersion = new SpecVersionUserDataSpec();
			    // Appends one entry per item, so names that are not recognised are still stored
			    // with type NONE.
			    userVersion.ParseData(speclist_[i], GetSpecTypeByString(speclist_[i].spec));
				_versionList.Add(userVersion);
			}
        }

        public void UpdateServerVersionData(SpecVersionParamData[] speclist_)
        {
			if(speclist_ == null)
			{
				return;
			}

			int i, j;
			int len = speclist_.Length;
			int userDataLen = _versionList.Count;
			for (i = 0; i < len; ++i)
			{
				var data = speclist_[i];
				E_SpecType specType = GetSpecTypeByString(data.spec);

				// Only the first entry of the matching type is updated; types not already in the
				// list are not added, and unrecognised names update the first NONE entry.
				for (j = 0; j < userDataLen; ++j)
				{
					if(specType == _versionList[j].type_id)
					{
						_versionList[j].UpdateServerVersion(data.version);
						break;
					}
				}
			}
        }

        /// <summary>
        /// Sets both versions of type_ from the first matching list item; nothing changes if the
        /// type has no entry or no item matches.
        /// </summary>
        public void UpdateVersionSyncData(E_SpecType type_, SpecVersionParamData[] speclist_)
        {
			var versionData = GetVersionSpecByEnum(type_);
			if (versionData == null)
			{
				return;
			}

			int len = speclist_.Length;

			for (int i = 0; i < len; ++i)
			{
				if (type_ == GetSpecTypeByString(speclist_[i].spec))
				{
					versionData.UpdateSyncVersion(speclist_[i].version);
					break;
				}
			}
        }

        public SpecVersionUserDataSpec GetVersionSpecByEnum(E_SpecType type_)
        {
			int len = _versionList.Count;
			for (int i = 0; i < len; ++i)
			{
				if(_versionList[i].type_id == type_)
				{
					return _versionList[i];
				}
			}
			return null;
        }

		private E_SpecType GetSpecTypeByString(string strType_)
		{
			switch (strType_)
			{
                case SPEC_TYPE_JEWEL_SHOP:
                    return E_SpecType.JEWEL_SHOP;

				default:
					// Any name other than the shop constant maps to NONE.
					return E_SpecType.NONE;
			}
		}

		public bool CheckShopInfoNeedUpdate()
		{
			var spec = GetVersionSpecByEnum(E_SpecType.JEWEL_SHOP);
            // Without a shop entry no update is requested.
            if (null == spec)
            {
                return false;
            }

            return spec.CheckNeedUpdate();
		}
    }

	public class SpecVersionUserDataSpec
	{
		public string type_name = string.Empty;
        public E_SpecType type_id;
		/// <summary>
		/// Starts at 0 and only UpdateSyncVersion sets it, so after ParseData any positive server
		/// version counts as needing an update.
		/// </summary>
		public int client_version;
		public int server_version;

		public SpecVersionUserDataSpec()
		{
		}

		public void ParseData(SpecVersionParamData spec_, E_SpecType type_id_)
		{
			type_id = type_id_;
			type_name = spec_.spec;
			server_version = spec_.version;
		}

		public void UpdateServerVersion(int version_)
		{
			server_version = version_;
		}

		public void UpdateSyncVersion(int version_)
		{
			client_version = version_;
			server_version = version_;
		}

        public bool CheckNeedUpdate()
		{
            // With server 3 and client 0 this is true; after UpdateSyncVersion(3) both are 3 and
            // it returns false.
            if (server_version > client_version)
            {
                return true;
            }

            return false;
		}
	}
}
