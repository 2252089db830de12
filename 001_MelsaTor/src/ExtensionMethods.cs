/*
 * Small helper extension methods for the rest of the program, grouped as shown. There are
 * statistics and ordering helpers over sequences and lists, index helpers that wrap around a
 * list's ends, and random values from Random. Arg-min and arg-max pick elements by score, and
 * there are averages of vectors. Each method works directly on the collection or Random it extends
 * and keeps no state of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel.Design;
using System.Windows;

namespace MelsaTor {
  public static class ExtensionMethods {


    //Enumerable extension functions

    public static double Median<T>(this IEnumerable<T> l, Func<T, double> scorer) {
      //Note: crappy, O(nlogn) median function!
      List<double> v = (from i in l select scorer(i)).ToList();
      // An empty input returns -1, which looks the same as a real median of -1.
      if(v.Count == 0) {
        return -1;
      }
      v.Sort();
      if(v.Count % 2 == 0) {
        // For an even count the two middle values are averaged: with Count 4, center is 1.5, so
        // v[1] and v[2] are used.
        double center = ((float)v.Count - 1) / 2.0;
        return (v[(int)Math.Floor(center)] + v[(int)Math.Ceiling(center)]) / 2.0;
      } else {
        // For an odd count the middle element is taken: Count 5 gives v[2].
        return v[v.Count / 2];
      }
    }

    public static void SortBy<T>(this List<T> l, Func<T, IComparable> scorer) {
      // The scorer runs twice per comparison, and List.Sort does not keep the order of equal keys.
      l.Sort((t1, t2) => (scorer(t1).CompareTo(scorer(t2))));
    }

    public static TValue TryGet<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key) {
      TValue ret;
      if(dict.TryGetValue(key, out ret)) return ret;
      // A missing key gives default(TValue), which is null or zero and looks the same as a stored
      // default.
      return default(TValue);
    }

    public static void ForEach<T>(this IEnumerable<T> ie, Action<T, int> action) {
      int pos = 0;
      foreach(T item in ie)
        action(item, pos++);
    }

    public static T GetLast<T>(this List<T> l) {
      return l[l.Count - 1];
    }

    public static T PreviousWrapping<T>(this List<T> l, int index) {
      // Adding Count keeps the index positive at the start: with Count 5 and index 0, (0 - 1 + 5)
      // % 5 = 4.
      return l[(index - 1 + l.Count) % l.Count];
    }

    public static T NextWrapping<T>(this List<T> l, int index) {
      return l[(index + 1) % l.Count];
    }

    public static T GetCircularOffset<T>(this List<T> l, T obj, int offset) {
      int baseOffset = l.IndexOf(obj) + offset;
      // This subtraction works as a modulo that stays non-negative for negative sums: IndexOf 1
      // with offset -3 and Count 5 gives -2, and -2 - (-1 * 5) = 3. An item that is not found
      // counts from IndexOf's -1.
      baseOffset -= (int)Math.Floor((double)baseOffset / l.Count) * l.Count;
      return l[baseOffset];
    }

    public static int IndexOfFirst<T>(this List<T> l, Func<T, bool> checker) {
      for(int i = 0; i < l.Count; i++) {
        if(checker(l[i])) return i;
      }
      return -1;
    }

    public static IEnumerable<T> ReversedCopy<T>(this IEnumerable<T> l) {
      // The reversed sequence is deferred, so the source is read only when the result is
      // enumerated.
      return l.Reverse<T>();
    }

    public static bool SameElements<T>(this List<T> l, List<T> r) {
      if(l.Count != r.Count) return false;
      // Only counts and membership are checked, so [a, a, b] and [a, b, b] count as the same.
      foreach(var v in l)
        if(!r.Contains(v))
          return false;
      return true;
    }

    //Randoms

    public static double NextDouble(this Random r, double max) {
      return r.NextDouble() * max;
    }
    public static double NextDouble(this Random r, double min, double max) {
      // The result is uniform in [min, max), because NextDouble returns values in [0, 1).
      return min + r.NextDouble() * (max - min);
    }

    public static bool NextBool(this Random r) {
      // Next(2) returns 0 or 1, so true comes about half the time.
      return r.Next(2) == 0;
    }

    public static UniqueList<T> ToUniqueList<T>(this IEnumerable<T> r) {
      UniqueList<T> ret = new UniqueList<T>();
      ret.AddRangeUnique(r);
      return ret;
    }

    public static T ArgMax<T>(this IEnumerable<T> list, Func<T, double> scorer) {
      // Ties keep the first element. An empty sequence gives default(T).
      double mx = double.MinValue;
      T arg = default(T);
      foreach(T el in list) {
        double cur = scorer(el);
        if(cur > mx) {
          mx = cur;
          arg = el;
        }
      }
      return arg;
    }
    public static T ArgMin<T>(this IEnumerable<T> list, Func<T, double> scorer) {
      double mn = double.MaxValue;
      T arg = default(T);
      foreach(T el in list) {
        double cur = scorer(el);
        if(cur < mn) {
          mn = cur;
          arg = el;
        }
      }
      return arg;
    }
    public static T ArgMinCutoff<T>(this IEnumerable<T> list, Func<T, double> scorer, double cutoff) {
      // The cutoff is the starting bound, so only an element scoring strictly below it can be
      // returned; otherwise the result is default(T).
      double mn = cutoff;
      T arg = default(T);
      foreach(T el in list) {
        double cur = scorer(el);
        if(cur < mn) {
          mn = cur;
          arg = el;
        }
      }
      return arg;
    }

    //Linalg
    public static Vector3f Average(this IEnumerable<Vector3f> list) {
      Vector3f total = Vector3f.ZERO;
      int cnt = 0;
      foreach(Vector3f point in list) {
        total += point;
        cnt++;
      }
      total /= cnt;
      return total;
    }

    public static Vector3f Average<T>(this IEnumerable<T> list, Func<T, Vector3f> yielder) {
      Vector3f total = Vector3f.ZERO;
      int cnt = 0;
      foreach(T item in list) {
        total += yielder(item);
        cnt++;
      }
      total /= cnt;
      return total;
    }

    public static Vector3 Average<T>(this IEnumerable<T> list, Func<T, Vector3> yielder) {
      Vector3 total = Vector3.ZERO;
      int cnt = 0;
      foreach(T item in list) {
        total += yielder(item);
        cnt++;
      }
      total /= cnt;
      return total;
    }

    public static Vector2 Average<T>(this IEnumerable<T> list, Func<T, Vector2> yielder) {
      Vector2 total = Vector2.ZERO;
      int cnt = 0;
      foreach(T item in list) {
        total += yielder(item);
        cnt++;
      }
      total /= cnt;
      return total;
    }

    public static bool AllSame<T, U>(this IEnumerable<T> list, Func<T, U> yielder) {
      // The input is materialized once, so the source is enumerated a single time even though it
      // is used twice.
      IList<T> l = list.ToList();
      // An empty sequence counts as all the same.
      if(l.Count == 0) return true;
      U val = yielder(l[0]);
      return l.All(i => yielder(i).Equals(val));
    }
  }
}
