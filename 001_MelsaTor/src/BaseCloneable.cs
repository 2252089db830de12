/*
 * Makes a copy of an object by reflection, first creating a new instance of its runtime type and
 * then walking the public fields. Each field that implements ICloneable gets a clone of its value,
 * and every other field is copied as is. Fields that are lists or dictionaries then get their own
 * collection when they still share the source's, and each cloneable element or value inside is
 * replaced by its clone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MelsaTor {
  public abstract class BaseCloneable : ICloneable {
    #region ICloneable Members

    public object Clone() {
      // Activator.CreateInstance(Type) needs a parameterless constructor on the derived type and
      // throws if there is none.
      object o = Activator.CreateInstance(this.GetType());
      // The loop walks this array in step with the source's own field array through index i, since
      // both come from the same runtime type.
      FieldInfo[] mFields = o.GetType().GetFields();
      int i = 0;
      foreach(FieldInfo field in this.GetType().GetFields()) {
        Type interfaze = field.FieldType.GetInterface("ICloneable", true);
        if(interfaze != null) {
          ICloneable clone = (ICloneable)field.GetValue(this);
          mFields[i].SetValue(o, clone == null ? null : clone.Clone());
        } else {
          mFields[i].SetValue(o, field.GetValue(this));
        }
        //Enumerable fieldtypes
        Type enumerableInterface = field.FieldType.GetInterface("IEnumerable", true);
        if(enumerableInterface != null && field.GetValue(this) != null) {
          IEnumerable sourceItems = (IEnumerable)field.GetValue(this);
          Type islist = mFields[i].FieldType.GetInterface("IList", true);
          Type isdict = mFields[i].FieldType.GetInterface("IDictionary", true);
          int j = 0;
          if(islist != null) {
            IList ls = (IList)mFields[i].GetValue(o);
            // When the copy still holds the source's list, a new list of the same type is built
            // from the source items, so replacing elements below does not change the original. The
            // list type must have a constructor that takes a collection.
            if(ls == sourceItems) { ls = (IList)Activator.CreateInstance(ls.GetType(), sourceItems); mFields[i].SetValue(o, ls); }
            foreach(object obj in sourceItems) {
              interfaze = obj == null ? null : obj.GetType().GetInterface("ICloneable", true);
              if(interfaze != null) {
                ICloneable clone = (ICloneable)obj;
                // Index j follows the source's enumeration order; elements that are not cloneable
                // keep the reference that was copied.
                ls[j] = clone.Clone();
              }
              j++;
            }
          } else if(isdict != null) {
            IDictionary dict = (IDictionary)mFields[i].GetValue(o);
            // The same separation as for lists, using a constructor that takes the source
            // dictionary.
            if(dict == sourceItems) { dict = (IDictionary)Activator.CreateInstance(dict.GetType(), sourceItems); mFields[i].SetValue(o, dict); }
            j = 0;
            foreach(DictionaryEntry entry in (IDictionary)sourceItems) {
              interfaze = entry.Value == null ? null : entry.Value.GetType().GetInterface("ICloneable", true);
              if(interfaze != null) {
                ICloneable clone = (ICloneable)entry.Value;
                // Keys are reused as is; only the values are cloned.
                dict[entry.Key] = clone.Clone();
              }
              j++;
            }
          }
        }
        i++;
      }
      return o;
    }
    #endregion
  }
}
