/*
 * Holds a time, a name and a map key as plain public fields.
 */
namespace XiaWorld
{
	public class MapAnimalHideData
	{
		public float time;
		public string name;
		public int key;
	}
}
