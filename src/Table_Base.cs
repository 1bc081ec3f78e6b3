using System;

namespace DorteRia
{
	/// <summary>
	/// Base of the data tables. TableManager runs each table's Reflection and SetReference itself;
	/// Init is the last step, once every table is linked.
	/// </summary>
	[Serializable]
	public class Table_Base
	{
		public virtual void Init() {}
	}
}
