/*
 * Delegate shapes for custom access to a record: getters and setters for single values, for whole
 * collections, and for one collection item by subindex. FixedFieldDef passes the field's Offset as
 * index.
 */
using Newtonsoft.Json.Linq;
using Belrelor;

namespace WebServices {
  public delegate object[] GetCollectionHandler(ManagedMMD recordMMD, int index);

  public delegate object GetValueHandler(ManagedMMD recordMMD, int index);

  public delegate object GetCollectionValueHandler(ManagedMMD recordMMD, int index, int subindex);

  public delegate void SetCollectionHandler(ManagedMMD recordMMD, int index, JArray array);

  public delegate void SetValueHandler(ManagedMMD recordMMD, int index, JValue token);

  public delegate void SetCollectionValueHandler(ManagedMMD recordMMD, int index, int subindex, JValue token);
}
