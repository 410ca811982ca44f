/*
 * Describes one index of a data file: its name, its number and its list of elements, which starts
 * empty rather than null.
 */
using System.Collections.Generic;
using Microsoft.OData.Edm;

namespace WebServices.Models.OData {
  public class IndexDef {
    public List<IndexElement> IndexElements { get; set; } = new List<IndexElement>();
    public string FieldName { get; set; }
    public ushort IndexNum { get; set; }

    public override string ToString() {
      return FieldName;
    }
  }
}
