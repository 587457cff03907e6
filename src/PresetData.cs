/*
 * Empty preset payload; the example and tests pass a new one to PresetFile.
 */
namespace App.Options
{
	public class PresetData
	{
	}
}
