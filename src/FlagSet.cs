namespace App.Options
{
	/// <summary>
	/// Two text values and nine independent flags; the text values are never set here, so they
	/// start as null.
	/// </summary>
	public class FlagSet
	{
		public FlagSet()
		{
			this.SetAllFlags(false);
		}

		/// <summary>
		/// All nine flags start equal to o.
		/// </summary>
		public FlagSet(bool o)
		{
			this.SetAllFlags(o);
		}

		/// <summary>
		/// Only the flags change; a flag added later must be listed here too, or it will ignore
		/// this call.
		/// </summary>
		public void SetAllFlags(bool o)
		{
			this.IsPinned = o;
			this.IsHidden = o;
			this.IsReadOnly = o;
			this.IsChecked = o;
			this.IsSelected = o;
			this.IsExpanded = o;
			this.IsActive = o;
			this.IsLocked = o;
			this.IsVisible = o;
		}

		public string FirstText { get; set; }

		public string SecondText { get; set; }

		public bool IsVisible { get; set; }

		public bool IsLocked { get; set; }

		public bool IsActive { get; set; }

		public bool IsExpanded { get; set; }

		public bool IsSelected { get; set; }

		public bool IsChecked { get; set; }

		public bool IsReadOnly { get; set; }

		public bool IsHidden { get; set; }

		public bool IsPinned { get; set; }
	}
}
