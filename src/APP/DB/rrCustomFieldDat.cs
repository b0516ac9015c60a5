using System;

namespace MELDADEX.APP.DB
{
	/// <summary>
	/// The definition of a custom field: its column name, caption and position on the screen.
	/// </summary>
	[Serializable]
	public class rrCustomFieldDat
	{
		public rrCustomFieldDat(string name, string caption, int position)
		{
			this.Name = name;
			this.Caption = caption;
			this.Position = position;
		}

		public string Name { get; private set; }
		public string Caption { get; private set; }
		public int Position { get; private set; }
	}
}
