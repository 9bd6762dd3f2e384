/*
 * Extension methods for Unity components, game objects, lists and strings. Position setters pass
 * every coordinate through GameUtils.Round, and the translate and edge helpers build on those
 * setters and on localPosition. The GameObject overloads forward to the Component ones through the
 * transform. The list helpers draw random indices from RandomSource or UnityEngine.Random. The
 * string helpers cut text around a marker or parse a number after the last underscore. The tk2d
 * helpers tint buttons, set child text and adjust sprite alpha.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Extensions {
	public static class ComponentExtensions {
		public static Vector3 GetLocalPosition(this GameObject instance) { return instance.transform.GetLocalPosition(); }
		public static void SetLocalPosition(this GameObject instance, Vector2 p) { instance.transform.SetLocalPosition(p); }
		public static void SetLocalPosition(this GameObject instance, float x, float y, float z) { instance.transform.SetLocalPosition(x, y, z); }
		public static void SetLocalX(this GameObject instance, float value) { instance.transform.SetLocalX(value); }
		public static void Show(this GameObject instance) { instance.transform.Show(); }
		public static void Hide(this GameObject instance) { instance.transform.Hide(); }
		/// <summary>
		/// Forwards the parent's transform to the Component overload, so the scale is reset to one
		/// here as well.
		/// </summary>
		public static void SetParent(this Component instance, GameObject parent) { instance.SetParent(parent.transform); }

		public static Vector3 GetLocalPosition(this Component instance) { return instance.transform.localPosition; }
		
		// <summary>
		// World position.
		// </summary>
		public static Vector3 GetWorldPosition(this Component instance) { return instance.transform.position; }
		
		// <summary>
		// If you pass in only 2D value z is unchanged.
		// </summary>
		public static void SetLocalPosition(this Component instance, Vector2 value) { instance.transform.localPosition = new Vector3(GameUtils.Round(value.x), GameUtils.Round(value.y), GameUtils.Round(instance.transform.localPosition.z)); }

		// <summary>
		// If you pass in 3D value Vector.
		// </summary>   
		public static void SetLocalPosition(this Component instance, Vector3 value) { instance.transform.localPosition = new Vector3(GameUtils.Round(value.x), GameUtils.Round(value.y), GameUtils.Round(value.z)); }

		// <summary>
		// If you pass in 3D value floats.
		// </summary>   
		public static void SetLocalPosition(this Component instance, float x, float y, float z) { instance.transform.localPosition = new Vector3(GameUtils.Round(x), GameUtils.Round(y), GameUtils.Round(z)); }

		// <summary>
		// z unchanged.
		// </summary>   
		public static void SetLocalPosition(this Component instance, float x, float y) { instance.transform.localPosition = new Vector3(GameUtils.Round(x), GameUtils.Round(y), GameUtils.Round(instance.transform.localPosition.z)); }

		// <summary>
		// y and z unchanged.
		// </summary>   
		public static void SetLocalX(this Component instance, float x) { instance.transform.localPosition = new Vector3(GameUtils.Round(x), GameUtils.Round(instance.transform.localPosition.y), GameUtils.Round(instance.transform.localPosition.z)); }
		
		// <summary>
		// x and z unchanged.
		// </summary>   
		public static void SetLocalY(this Component instance, float y) { instance.transform.localPosition = new Vector3(GameUtils.Round(instance.transform.localPosition.x), GameUtils.Round(y), GameUtils.Round(instance.transform.localPosition.z)); }
		
		// <summary>
		// x and y unchanged.
		// </summary>   
		public static void SetLocalZ(this Component instance, float z) { instance.transform.localPosition = new Vector3(GameUtils.Round(instance.transform.localPosition.x), GameUtils.Round(instance.transform.localPosition.y), GameUtils.Round(z)); }

		// <summary>
		// Sets 2D position of this component offsetting its previous position.
		// </summary>
		public static void Translate(this Component instance, Vector2 value) { instance.SetLocalPosition(value + (Vector2)instance.transform.localPosition); }

		// <summary>
		// Sets 3D position of this component offsetting its previous position.
		// </summary>
		public static void Translate(this Component instance, Vector3 value) { instance.SetLocalPosition(value + instance.transform.localPosition); }

		// <summary>
		// Does not change y.
		// </summary>
		public static void TranslateX(this Component instance, float x) { instance.SetLocalPosition(new Vector2(x, 0) + (Vector2)instance.transform.localPosition); }
		
		// <summary>
		// Does not change x.
		// </summary>
		public static void TranslateY(this Component instance, float y) { instance.SetLocalPosition(new Vector2(0, y) + (Vector2)instance.transform.localPosition); }
		
		// <summary>
		// Sets this instances parent to a certain parent component and resets scale to 1.
		// </summary>
		public static void SetParent(this Component instance, Component parent) {
			instance.transform.parent = parent.transform;
			// Runs after reparenting, so a local scale of one is relative to the new parent rather
			// than the old one.
			instance.ResetScale();
		}

		public static void ResetScale(this Component instance) { instance.transform.localScale = GameUtils.OneVector; }

		/// <summary>
		/// Divides the renderer's bounds size by the tk2dCamera scale, converting the width into
		/// the units used by local positions.
		/// </summary>
		public static float GetWidth(this Component instance) { return instance.renderer.bounds.size.x / tk2dCamera.inst.transform.localScale.x; }
		public static float GetHeight(this Component instance) { return instance.renderer.bounds.size.y / tk2dCamera.inst.transform.localScale.y; }
	
		/// <summary>
		/// Left edge is the local centre minus half the width, rounded; for example, local x 10 and
		/// width 4 give 8.
		/// </summary>
		public static float GetLeft(this Component instance) { return GameUtils.Round(instance.GetLocalPosition().x - instance.GetWidth() * 0.5f); }
		public static float GetRight(this Component instance) { return GameUtils.Round(instance.GetLocalPosition().x + instance.GetWidth() * 0.5f); }
		public static float GetTop(this Component instance) { return GameUtils.Round(instance.GetLocalPosition().y + instance.GetHeight() * 0.5f); }
		public static float GetBottom(this Component instance) { return GameUtils.Round(instance.GetLocalPosition().y - instance.GetHeight() * 0.5f); }
		
		/// <summary>
		/// Adds only the parent's local x, so one level of parenting is counted; for example, left
		/// 8 under a parent at x 100 gives 108.
		/// </summary>
		public static float GetWorldLeft(this Component instance) { return instance.GetLeft() + instance.transform.parent.GetLocalPosition().x; }
		public static float GetWorldRight(this Component instance) { return instance.GetRight() + instance.transform.parent.GetLocalPosition().x; }
		public static float GetWorldTop(this Component instance) { return instance.GetTop() + instance.transform.parent.GetLocalPosition().y; }
		public static float GetWorldBottom(this Component instance) { return instance.GetBottom() + instance.transform.parent.GetLocalPosition().y; }

		public static bool SequenceEquals<T>(this IList<T> listA, IList<T> listB) {
			if (listA.Count != listB.Count) {
				return false;
			}

			for (int i = 0; i < listA.Count; i++) {
				// Equality is whatever Equals the element type defines on listA's items; equal
				// counts plus pairwise-equal items give true.
				if (!listA[i].Equals(listB[i])) {
					return false;
				}
			}
			
			return true;
		}
		
		public static void Shuffle<T>(this IList<T> list) {  
			int n = list.Count;  
			// Walks n down from Count-1 to 1, swapping slot n with a random slot k in 0..n, so
			// each slot is fixed once it has been swapped.
			while (n > 1) {  
				n--;  
				int k = RandomSource.RangeIntInclusive(0, n);
				
				T value = list[k];  
				list[k] = list[n];  
				list[n] = value;  
			}  
		}

		public static void ShuffleDirect<T>(this IList<T> list) {  
			int n = list.Count;  
			while (n > 1) {  
				n--;  
				// UnityEngine.Random.Range with ints excludes the maximum, so n+1 yields an index
				// in 0..n, the same range Shuffle asks RandomSource for.
				int k = UnityEngine.Random.Range(0, n + 1);
				
				T value = list[k];  
				list[k] = list[n];  
				list[n] = value;  
			}  
		}

		public static T PickRandom<T>(this IList<T> list) { return list[RandomSource.RangeInt(0, list.Count)]; }

		public static int RandomIndex<T>(this IList<T> list) { return RandomSource.RangeInt(0, list.Count); }

		public static void FillShuffled(this IList<int> list, int nbValue) {
			// Only fills an empty list; a list that already has items is left as is. For example,
			// nbValue 3 gives 0, 1, 2 in shuffled order.
			if (list.IsEmpty()) {
				for (int i = 0; i < nbValue; i++) {
					list.Add(i);
				}
				
				list.Shuffle();
			}
		}

		/// <summary>
		/// Requires a non-empty list; no count check is made here or in Last and PopLast.
		/// </summary>
		public static T First<T>(this IList<T> list) { return list[0]; }
		
		public static T Last<T>(this IList<T> list) { return list[list.Count - 1]; }

		public static T PopLast<T>(this IList<T> list) { 
			T item = list[list.Count - 1];
			// Removes from the end, so the other items keep their indices.
			list.RemoveAt(list.Count - 1);
			return item;
		}

		public static bool IsEmpty<T>(this IList<T> list) { return list.Count <= 0; }
		
		// <summary>
		// All values in the array are set to null.
		// </summary>
		public static void ClearArray(this object[] array) {
			for (int i = 0; i < array.Length; i++) {
				array[i] = null;
			}
		}

		public static int Min(this IList<int> list) {
			if (list.IsEmpty()) {
				// An empty list returns 0, which cannot be told apart from a list whose smallest
				// value is 0; Max and Average behave the same way.
				return 0;
			}

			// Starting at int.MaxValue means the first element always replaces it.
			int min = int.MaxValue;

			foreach (int val in list) {
				if (val < min) {
					min = val;
				}
			}

			return min;
		}

		public static int Max(this IList<int> list) {
			if (list.IsEmpty()) {
				return 0;
			}

			int max = int.MinValue;

			foreach (int val in list) {
				if (val > max) {
					max = val;
				}
			}
			
			return max;                                  
		}

		public static int Sum(this IList<int> list) {
			int sum = 0;

			foreach (int val in list) {
				sum += val;
			}

			return sum;                                  
		}

		public static int Average(this IList<int> list) {
			if (list.IsEmpty()) {
				return 0;
			}

			int sum = Sum(list);
			
			// Divides in floating point before GameUtils.RoundToInt, so for example 7 over 3 items
			// gives 2.333 before rounding rather than integer-truncated 2.
			sum = GameUtils.RoundToInt(sum / (float)list.Count);
			
			return sum;
		}

		public static void Show<T>(this List<T> array) where T : Component {
			foreach (T instance in array) {
				instance.Show();
			}
		}

		public static void Hide<T>(this List<T> array) where T : Component {
			foreach (T instance in array) {
				instance.Hide();
			}
		}

		public static void Show(this Component[] array) {
			for (int i = 0; i < array.Length; i++) {
				array[i].Show();
			}
		}

		public static void Hide(this Component[] array) {
			for (int i = 0; i < array.Length; i++) {
				array[i].Hide();
			}
		}

		public static void SetVisible(this Component instance, bool value) { instance.gameObject.SetActive(value); }
		/// <summary>
		/// Uses activeInHierarchy, while Show and Hide set the object's own active flag, so a shown
		/// object under an inactive parent still reports false.
		/// </summary>
		public static bool IsVisible(this Component instance) { return instance.gameObject.activeInHierarchy; }
		public static void Show(this Component instance) { instance.gameObject.SetActive(true); }
		public static void Hide(this Component instance) { instance.gameObject.SetActive(false); }

		/// <summary>
		/// Removes pLength characters at pIndex, then inserts pNew there; for example, "abcdef"
		/// with 1, 2, "XY" becomes "adef" and then "aXYdef".
		/// </summary>
		public static string ReplaceSubstring(this string instance, int pIndex, int pLength, string pNew) { return instance.Remove(pIndex, pLength).Insert(pIndex, pNew); }

		// <summary>
		// 'look for'.CountChar('o') would yield the answer 3.
		// </summary>
		public static int CountChar(this string instance, char value) {
			int count = 0;
			foreach (char c in instance) {
				if (c == value) {
					count++;
				}
			}
			return count;
		}

		public static string SubstringFromLast(this string instance, string target) { 
			// The result starts at the last occurrence and keeps the target itself, trimmed; for
			// example, "a-b-c" with "-" gives "-c". Without a match the string is returned
			// untrimmed.
			if (instance.Contains(target)) {
				instance = instance.Substring(instance.LastIndexOf(target)).Trim();
			}
			return instance;
		}
		
		public static string SubstringFromFirst(this string instance, string target) { 
			if (instance.Contains(target)) {
				instance = instance.Substring(instance.IndexOf(target)).Trim();
			}
			return instance;
		}
		
		public static string TextBefore(this string instance, string target) { 
			if (instance.Contains(target)) {
				// Keeps the text before the first occurrence, trimmed; for example, "key = val"
				// with "=" gives "key".
				instance = instance.Substring(0, instance.IndexOf(target)).Trim();
			}
			return instance;
		}
		
		/// <summary>
		/// Parses what follows the last underscore; for example, "item_12" gives 12. With no
		/// underscore, LastIndexOf returns -1, so the whole trimmed string is parsed.
		/// </summary>
		public static int ParseTrailingInt(this string instance) { return int.Parse(instance.Substring(instance.LastIndexOf('_') + 1).Trim()); }

		public static bool AllEmpty(this List<string> instance) {
			if (instance.IsEmpty()) {
				return true;
			}
			
			foreach (string s in instance) {
				// A null entry is not equal to string.Empty, so it makes the result false.
				if (s != string.Empty) {
					return false;
				}
			}
			
			return true;
		}
		
		public static string ToIndexedString(this List<string> instance) {
			if (instance.IsEmpty()) {
				// An empty list yields "0" rather than an empty string.
				return "0";
			}
			
			string result = string.Empty;
			for (int i = 0; i < instance.Count; i++) {
				// Builds index=value lines joined by newlines with no trailing newline; for
				// example, ["a","b"] gives "0=a\n1=b".
				result = result + i.ToString() + "=" + instance[i];
				
				if (i < instance.Count - 1) {
					result = result + "\n";
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// The instance is not used; the text comes from TextTable for the given key alone.
		/// </summary>
		public static string ToDisplayText(this object instance, EnumKey txt) { return TextTable.GetText(txt); }

		/// <summary>
		/// Recognises a shadow only by its object name matching either Shadow name constant.
		/// </summary>
		public static bool IsAShadow(this Component instance) { return instance.name == Shadow.ShadowLeft || instance.name == Shadow.ShadowRight; }
	
		public static bool IsEnabled(this tk2dButton instance) { return instance.enabled; }
		public static void SetEnabled(this tk2dButton instance, bool value, bool alsoSetTextColor = true) {
			instance.enabled = value;
			
			// When alsoSetTextColor is false only the enabled flag changes and the sprite keeps
			// its current color.
			if (alsoSetTextColor) {
				if (value) {
					instance.GetComponent<tk2dSprite>().color = Color.white;
				}
				else {
					// Disabled buttons get their tk2dSprite tinted opaque grey (100, 100, 100);
					// enabling restores white.
					instance.GetComponent<tk2dSprite>().color = new Color32(100, 100, 100, 255);
				}
			}
		}
		
		/// <summary>
		/// Needs a child named exactly "TextMesh" carrying a tk2dTextMesh; SetColor uses the same
		/// lookup.
		/// </summary>
		public static void SetText(this tk2dButton instance, string text) { instance.transform.FindChild("TextMesh").GetComponent<tk2dTextMesh>().SetText(text); }
		public static void SetColor(this tk2dButton instance, Color color) { instance.transform.FindChild("TextMesh").GetComponent<tk2dTextMesh>().SetColor(color); }

		/// <summary>
		/// Builds a new Color from the current RGB, so only alpha changes.
		/// </summary>
		public static void SetAlpha(this tk2dSprite instance, float value) { instance.color = new Color(instance.color.r, instance.color.g, instance.color.b, value); }
		
		/// <summary>
		/// Compares closed ranges of rounded local edges, so edges that just touch count as
		/// overlapping; for example, [0,4] and [4,8] overlap.
		/// </summary>
		public static bool OverlapsHorizontally(this Component instance, Component other) { return instance.GetLeft() <= other.GetRight() && instance.GetRight() >= other.GetLeft(); }
		/// <summary>
		/// Same closed-range test on the parent-offset edges from GetWorldLeft and GetWorldRight.
		/// </summary>
		public static bool OverlapsWorldBounds(this Component instance, Component other) { return instance.GetWorldLeft() <= other.GetWorldRight() && instance.GetWorldRight() >= other.GetWorldLeft(); }
	}
}
