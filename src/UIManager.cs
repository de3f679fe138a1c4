/*
 * Keeps a fixed pool of 100 UI elements that are reused, not reallocated, handing out slot indexes
 * from the CreateUIElement overloads and retiring elements through FadeAndDie. Update ticks each
 * live element and then rebuilds sorter, a list of live slot indexes in ascending sort value. Draw
 * walks that list, so lower-sort elements draw first. next_element caches a free slot and is
 * refreshed after every create; num_elements is bumped on create and recounted on each sort.
 */
using UnityEngine;

namespace Ralvelia
{
	public class UIManager
	{
		// Fields
		public const int SORT_LOW1 = 1000;
		public const int SORT_LOW2 = 1500;
		public const int SORT_LOW3 = 2000;
		public const int SORT_MEDIUM1 = 4000;
		public const int SORT_MEDIUM2 = 4500;
		public const int SORT_MEDIUM3 = 5000;
		public const int SORT_HIGH1 = 7000;
		public const int SORT_HIGH2 = 7500;
		public const int SORT_HIGH3 = 8000;
		public const int MAX_ELEMENTS = 100;

		public int num_elements;
		public int next_element;
		public int index;
		public UIElement[] ui_element;
		public int[] sorter;
		public bool[] sort_used;
		// Parents
		RGame game;

		public UIManager (RGame g)
		{
			game = g;
			// Every slot gets its element up front, so all 100 entries can be indexed directly
			// from here on.
			ui_element = new UIElement[MAX_ELEMENTS];
			// create elements
			for (int i = 0; i < MAX_ELEMENTS; i++) {
				ui_element [i] = new UIElement (game);
			}
			next_element = 0;
			sorter = new int[MAX_ELEMENTS];
			sort_used = new bool[MAX_ELEMENTS];
		}

		public void Initialize (int idx)
		{
			index = idx;
		}

		public void SortUIElements ()
		{
			num_elements = 0;
			for (int j = 0; j < MAX_ELEMENTS; j++) {
				if (ui_element [j].alive)
					num_elements++;
				sort_used [j] = false;
			}
			int min_idx, best_value;
			// Selection sort: each pass picks the unused live slot with the smallest sort, and
			// strict > sends ties to the lower index. Example: slots 2, 5 and 7 with sort 4000,
			// 1000 and 4000 give sorter = 5, 2, 7.
			for (int s = 0; s < num_elements; s++) {
				min_idx = -1;
				best_value = 10000;
				for (int i = 0; i < MAX_ELEMENTS; i++) {
					if (ui_element [i].alive && best_value > ui_element [i].sort) {
						if (sort_used [i] == false) {
							best_value = ui_element [i].sort;
							min_idx = i;
						}
					}
				}
				if (min_idx > -1) {
					sorter [s] = min_idx;
					sort_used [min_idx] = true;
				}
			}	
		}

		/// <summary>
		/// Returns the slot index used, or -1 when no free slot is cached; that index is what
		/// Destroy expects.
		/// </summary>
		public int CreateUIElement (Vector2 pos, int sort, UIElementType ut)
		{
			if (next_element > -1) {
				ui_element [next_element].Create (pos, next_element, sort, ut, index);
				num_elements++;
				int ret = next_element;
				FindNextElement ();
				return ret;
			} else
				return -1;
		}
		
		public int CreateUIElement (Vector2 pos, int sort, UIElementType ut, string s1)
		{
			if (next_element > -1) {
				ui_element [next_element].Create (pos, next_element, sort, ut, index, s1);
				num_elements++;
				int ret = next_element;
				FindNextElement ();
				return ret;
			} else
				return -1;
		}
		
		public int CreateUIElement (Vector2 pos, int sort, UIElementType ut, string s1, string s2, float dt)
		{
			if (next_element > -1) {
				ui_element [next_element].Create (pos, next_element, sort, ut, index, s1, s2, dt);
				num_elements++;
				int ret = next_element;
				FindNextElement ();
				return ret;
			} else
				return -1;
		}
		
		public int CreateUIElement (Vector2 pos, int sort, UIElementType ut, string s1, string s2, string s3, string s4, float dt)
		{
			if (next_element > -1) {
				ui_element [next_element].Create (pos, next_element, sort, ut, index, s1, s2, s3, s4, dt);
				num_elements++;
				int ret = next_element;
				FindNextElement ();
				return ret;
			} else
				return -1;
		}

		public void FindNextElement ()
		{
			// Searches only while the count says room remains; on a full pool next_element becomes
			// -1, which makes every CreateUIElement overload return -1.
			if (num_elements < MAX_ELEMENTS) {
				for (int i = 0; i < MAX_ELEMENTS; i++) {
					if (!ui_element [i].alive) {
						next_element = i;
						return;
					}
				}
			} else
				next_element = -1;
		}

		public void Update ()
		{
			for (int i = 0; i < MAX_ELEMENTS; i++) {
				if (ui_element [i].alive)
					ui_element [i].Update ();
			}
			SortUIElements ();
		}

		public void Draw ()
		{
			for (int i = 0; i < num_elements; i++)
				ui_element [sorter [i]].Draw ();
		}

		/// <summary>
		/// Starts the element's fade rather than freeing it; FindNextElement reuses the slot only
		/// once the element is no longer alive.
		/// </summary>
		public void Destroy (int n)
		{
			if (ui_element [n].alive)
				ui_element [n].FadeAndDie ();
		}

		public void DestroyAll ()
		{
			for (int i = 0; i < MAX_ELEMENTS; i++) {
				if (ui_element [i].alive)
					Destroy (i);
			}
		}
		public void DestroyAllButType (UIElementType ut)
		{
			for (int i = 0; i < MAX_ELEMENTS; i++) {
				if (ui_element [i].alive && ui_element [i].type != ut)
					ui_element [i].FadeAndDie ();
			}
		}

		public void DestroyType (UIElementType ut)
		{
			for (int i = 0; i < MAX_ELEMENTS; i++) {
				if (ui_element [i].type == ut && ui_element [i].alive)
					ui_element [i].FadeAndDie ();
			}
		}

		/// <summary>
		/// Elements already fading out don't count here, while FirstOfType still returns them.
		/// </summary>
		public bool TypeExists (UIElementType ut)
		{
			for (int i = 0; i < MAX_ELEMENTS; i++) {
				if (ui_element [i].type == ut && ui_element [i].alive && !ui_element [i].fade_die)
					return true;
			}
			return false;
		}

		public int FirstOfType (UIElementType ut)
		{
			for (int i = 0; i < MAX_ELEMENTS; i++) {
				if (ui_element [i].type == ut && ui_element [i].alive)
					return i;
			}
			return -1;
		}
	}

}
