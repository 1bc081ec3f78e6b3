/*
 * Loads each data table once from a JSON text asset in an asset bundle, then serves rows by id or
 * as whole arrays. LoadAllData parses every table and then runs Reflection, SetReference and Init
 * on all of them in three passes, in that order. After that it fires the completion delegate. The
 * row getters return null when no row matches. They log an error with a stack trace for id 0, and
 * for a missing id other than EMPTY.
 */
using System;
using UnityEngine;

namespace DorteRia
{
	public class TableManager : SingletonForGameObject<TableManager> 
	{
		/// <summary>
		/// A sentinel id that can be looked up without logging an error when it has no row.
		/// </summary>
		public const int EMPTY = -999; 

		public delegate void DelegateLoadComplete();
		public DelegateLoadComplete delegateLoadComplete;
		
		Table_config config;
		Table_furniture furniture;
		Table_script script;
		Table_shop shop;
		Table_stringtable stringtable;
		
		// json data 클래스 무조건 이곳에서 명시하지 않으면 보안 이슈 때문에 stripping된다.!!! 
		
		
	
	
	public Table_config Getconfig() { return config; }
	
	public Table_furniture Getfurniture() { return furniture; }
	
	public Table_script Getscript() { return script; }
	
	public Table_shop Getshop() { return shop; }
	
	public Table_stringtable Getstringtable() { return stringtable; }
	

		
		bool _bLoadComplete = false;
		public bool isLoadComplete 
		{
			get{return _bLoadComplete;}
		}
		
		/// <summary>
		/// Left empty, so the tables load only when LoadAllData is called.
		/// </summary>
		protected override void DorteRiaAwake () {}


		public void LoadAllData(DelegateLoadComplete del)
		{
			// Once loading has completed, repeat calls return at once and never invoke the new
			// delegate.
			if(_bLoadComplete)
				return ;
			
			delegateLoadComplete = del;

			config = LoadData<Table_config>();
			furniture = LoadData<Table_furniture>();
			script = LoadData<Table_script>();
			shop = LoadData<Table_shop>();
			stringtable = LoadData<Table_stringtable>();

						
			// Each pass covers every table before the next pass begins.
			config.Reflection();
			furniture.Reflection();
			script.Reflection();
			shop.Reflection();
			stringtable.Reflection();
			

			//AbstractReferenceContainer가 겹치지 않도록 순서를 등록을 일일이 해줘야한다~!
			config.SetReference();
			furniture.SetReference();
			script.SetReference();
			shop.SetReference();
			stringtable.SetReference();

			config.Init();
			furniture.Init();
			script.Init();
			shop.Init();
			stringtable.Init();

			
			OnComplete();
		}

		
		T LoadData<T>()
		{
			string name = typeof(T).Name;
			// The asset name is the type name without its prefix; e.g. Table_shop loads the asset
			// named shop.
			name = name.Replace("Table_", string.Empty);
			TextAsset text = SingletonForGameObject<AssetBundleManager>.Instance.assetBundleLoaderJsonData.GetAssetFromAssetBundle<TextAsset>(name);
			
			T table = default(T);
			if(text != null ) 
			{
				// A parse failure is logged, and the table is left as default(T).
				try{table = JsonUtility.FromJson<T>(text.text);}
				catch{Debug.LogError(name + ".json  Parse error[http://www.jsoneditoronline.org/]");}	
				
				// Runs whether or not parsing succeeded.
				Resources.UnloadAsset(text);
			}
			else
			{
				Debug.LogError("txtJson is null");
			}

			return table;
		}
		
		void OnComplete()
		{
			if(delegateLoadComplete != null)
			{
				// Set only when a delegate was supplied; a load with a null delegate leaves
				// isLoadComplete false, so the next LoadAllData loads everything again.
				_bLoadComplete = true;
				delegateLoadComplete();
				// Cleared so the callback runs once and is not kept after loading.
				delegateLoadComplete = null;
			}
		}

		public Table_configRow GetconfigRow(int id)
		{
			Table_configRow row = null;

			config.dicconfigRow.TryGetValue(id, out row);
			// Logs for id 0 even when a row exists, and for any missing id except EMPTY; e.g. a
			// missing id 5 logs, while a missing EMPTY returns null silently.
			if(id == 0 || (row == null && id != EMPTY ))
			{
				System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);		
				Debug.LogError("Table_config is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}

			return row;
		}

		public Table_configRow[] GetAllconfigRow()
		{
			return config.listconfigRow.ToArray();
		}
		
		public Table_furnitureRow GetfurnitureRow(int id)
		{
			Table_furnitureRow row = null;

			furniture.dicfurnitureRow.TryGetValue(id, out row);
			// Same lookup-and-log rule as GetconfigRow.
			if(id == 0 || (row == null && id != EMPTY ))
			{
				System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);		
				Debug.LogError("Table_furniture is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}

			return row;
		}

		public Table_furnitureRow[] GetAllfurnitureRow()
		{
			return furniture.listfurnitureRow.ToArray();
		}
		
		public Table_scriptRow GetscriptRow(int id)
		{
			Table_scriptRow row = null;

			script.dicscriptRow.TryGetValue(id, out row);
			// Same lookup-and-log rule as GetconfigRow.
			if(id == 0 || (row == null && id != EMPTY ))
			{
				System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);		
				Debug.LogError("Table_script is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}

			return row;
		}

		public Table_scriptRow[] GetAllscriptRow()
		{
			return script.listscriptRow.ToArray();
		}
		
		public Table_shopRow GetshopRow(int id)
		{
			Table_shopRow row = null;

			shop.dicshopRow.TryGetValue(id, out row);
			// Same lookup-and-log rule as GetconfigRow.
			if(id == 0 || (row == null && id != EMPTY ))
			{
				System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);		
				Debug.LogError("Table_shop is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString() + "]");
			}

			return row;
		}

		public Table_shopRow[] GetAllshopRow()
		{
			return shop.listshopRow.ToArray();
		}
		
		public Table_stringtableRow GetstringtableRow(int id)
		{
			Table_stringtableRow row = null;

			stringtable.dicstringtableRow.TryGetValue(id, out row);
			// Same lookup-and-log rule as GetconfigRow.
			if(id == 0 || (row == null && id != EMPTY ))
			{
				System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(true);		
				Debug.LogError("Table_stringtable is null [ id = " + id + ", \nStackTraceInfo\n" + st.ToString());
			}

			return row;
		}

		public Table_stringtableRow[] GetAllstringtableRow()
		{
			return stringtable.liststringtableRow.ToArray();
		}
	}

}
