/*
 * Holds two text values and nine boolean flags; both constructors set the flags together through
 * SetAllFlags, so they start all false or all at one chosen value, while the texts start null.
 */
namespace App.Options
{
	public class FlagSet
	{
		public FlagSet()
		{
			this.SetAllFlags(false);
		}

		/// <summary>
		/// All nine flags start equal to value.
		/// </summary>
		public FlagSet(bool value)
		{
			this.SetAllFlags(value);
		}

		/// <summary>
		/// Overwrites all nine flags, including any set earlier, and leaves FirstText and
		/// SecondText unchanged.
		/// </summary>
		public void SetAllFlags(bool value)
		{
			this.IsPinned = value;
			this.IsHidden = value;
			this.IsReadOnly = value;
			this.IsChecked = value;
			this.IsSelected = value;
			this.IsExpanded = value;
			this.IsActive = value;
			this.IsLocked = value;
			this.IsVisible = value;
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
