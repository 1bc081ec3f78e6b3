/*
 * Localized text table: each row keeps a Korean and an English string under an id. Reflection
 * indexes rows by id and rejects repeated ids, and GetLocalString picks the text for the language
 * reported by LocalizationManager. Other tables, such as the shop, hold references to these rows
 * and read their text through GetLocalString.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
[Serializable]
public class Table_stringtableRow
{
	/// <summary>
	/// Ids are grouped by feature in blocks: 1 to 3 for dialog buttons, the 120000s for purchase
	/// messages, 130000 for network errors, the 140000s for local push text and the 150000s for the
	/// daily reward.
	/// </summary>
	public const int OK = 1;
	public const int CANCEL = 2;
	public const int RETRY = 3;
	public const int PURCHASE_NOT_AVAILABLE = 120000;
	public const int PURCHASE_NOT_INITIALIZE = 120001;
	public const int PURCHASE_EXCEPTION = 120002;
	public const int PURCHASE_UPLOADED_INCORRECT = 120003;
	public const int PURCHASE_BILLING_DISABLED = 120004;
	public const int PURCHASE_NO_PRODUCT = 120005;
	public const int PURCHASE_RETRY_AGAIN = 120006;
	public const int PURCHASE_RETRY_COMPLETE = 120007;
	public const int PURCHASE_DUPLICATION_TRANSACTION = 120008;
	public const int PURCHASE_LOGIN_AT_DEVICE = 120009;
	public const int PURCHASE_CANCEL = 120010;
	public const int NETWORK_ERROR = 130000;
	public const int LOCAL_PUSH_LIFE_FULL_TITLE = 140000;
	public const int LOCAL_PUSH_LIFE_FULL_CONTENT = 140001;
	/// <summary>
	/// Reminder ids come in title/content pairs, with the title even and the content on the next
	/// odd id. For example, 24 hours uses 140002 and 140003, stepping by 2 per 24-hour interval up
	/// to 168.
	/// </summary>
	public const int LOCAL_PUSH_VISIT_REMINDER_TITLE_24 = 140002;
	public const int LOCAL_PUSH_VISIT_REMINDER_CONTENT_24 = 140003;
	public const int LOCAL_PUSH_VISIT_REMINDER_TITLE_48 = 140004;
	public const int LOCAL_PUSH_VISIT_REMINDER_CONTENT_48 = 140005;
	public const int LOCAL_PUSH_VISIT_REMINDER_TITLE_72 = 140006;
	public const int LOCAL_PUSH_VISIT_REMINDER_CONTENT_72 = 140007;
	public const int LOCAL_PUSH_VISIT_REMINDER_TITLE_96 = 140008;
	public const int LOCAL_PUSH_VISIT_REMINDER_CONTENT_96 = 140009;
	public const int LOCAL_PUSH_VISIT_REMINDER_TITLE_120 = 140010;
	public const int LOCAL_PUSH_VISIT_REMINDER_CONTENT_120 = 140011;
	public const int LOCAL_PUSH_VISIT_REMINDER_TITLE_144 = 140012;
	public const int LOCAL_PUSH_VISIT_REMINDER_CONTENT_144 = 140013;
	public const int LOCAL_PUSH_VISIT_REMINDER_TITLE_168 = 140014;
	public const int LOCAL_PUSH_VISIT_REMINDER_CONTENT_168 = 140015;
	public const int DAILY_REWARD_TITLE = 150000;
	public const int DAILY_REWARD_DESCRIPTION_BEFORE_CLAIM = 150001;
	public const int DAILY_REWARD_DESCRIPTION_AFTER_CLAIM = 150002;
	public const int DAILY_REWARD_BTN_ACCEPT = 150003;
	public int id;
	public string Korean;
	public string English;


	public string GetLocalString()
	{
		switch (DorteRia.Singleton<DorteRia.LocalizationManager>.Instance.GetCurrentLanguage())
		{
			case SystemLanguage.English: { return this.English; }
			case SystemLanguage.Korean: { return this.English; }
			// Any language other than the two listed logs an error and still returns the English
			// text, so an unlisted language yields the English string rather than nothing.
			default: { Debug.LogError("언어에 맞는 스트링 테이블이 없습니다"); return this.English; }
		}
	}
}

[Serializable]
public class Table_stringtable : Table_Base
{
	public List<Table_stringtableRow> liststringtableRow;
	public Dictionary<int, Table_stringtableRow> dicstringtableRow;

	public Table_stringtable()
	{
	}
	// Reflection
	public void Reflection()
	{
		// Rebuilt on each call; a repeated id logs an error and throws after the earlier rows are
		// already indexed.
		dicstringtableRow = new Dictionary<int, Table_stringtableRow>();
		for (int i = 0; i < liststringtableRow.Count; ++i)
		{
			Table_stringtableRow row = liststringtableRow[i];
			if (dicstringtableRow.ContainsKey(row.id) == true)
			{
				Debug.LogError("[stringtableRow] class have same id = " + row.id);
				throw new Exception("[stringtableRow] class have same id = " + row.id);
			}
			dicstringtableRow[row.id] = row;
		}
	}

	public void SetReference()
	{}
}

}
