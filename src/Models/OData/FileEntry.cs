/*
 * Describes one data file of the record store as exposed over OData. It holds the file's id, name,
 * entity type and entity set, and the DMA values of its own definition and of an included master
 * file's definition. Fixed fields, elastic fields, relations and indexes are kept in dictionaries
 * keyed by name. Those four dictionaries start empty, so callers can add to them without a null
 * check. ComplexFields has no initializer and stays null until it is set.
 */
using EdmEntityType = Microsoft.OData.Edm.EdmEntityType;
using System.Collections.Generic;

namespace WebServices.Models.OData {
  public class FileEntry {
    public short Id { get; set; }
    /// <summary>
    /// Static definition for the file.
    /// </summary>
    public ulong FileDefDMA { get; set; }
    /// <summary>
    /// The definition for an included (master) file.
    /// </summary>
    public ulong MasterLinkDMA { get; set; }

    internal EdmEntityType EdmEntityType { get; set; }

    public Dictionary<string, FixedFieldDef> FixedProperties { get; set; } = new Dictionary<string, FixedFieldDef>();
    public Dictionary<string, ElasticFieldDef> ElasticProperties { get; set; } = new Dictionary<string, ElasticFieldDef>();
    public Dictionary<string, RelationDef> RelationProperties { get; set; } = new Dictionary<string, RelationDef>();
    public Dictionary<string, IndexDef> IndexDefs { get; set; } = new Dictionary<string, IndexDef>();

    public string Name { get; set; }

    public Microsoft.OData.Edm.EdmEntitySet EntitySet { get; set; }
    internal TableOverrideInfo OverrideInfo { get; set; }
    internal Dictionary<string, ComplexTypeDef> ComplexFields { get; set; }

    /// <summary>
    /// This set is static and mutable, so every instance shares it. Lookups use the default
    /// case-sensitive comparer, so "Lot" does not match "LOT".
    /// </summary>
    public static HashSet<string> IncludeEntries = new HashSet<string> {
      "AR",
      "INVENTORY",
      "GJ",
      "SI",
      "PI",
      "PO",
      "SO",
      "PROCESS",
      "LOT",
      "PEDIGREE",
      "TRIALS",
      "CONTRACT",
      "INBRED",
      "SALES_CONTRACT",
      "LABEL",
      "WEED",
      "CROP",
      "LAND",
      "AP",
      "BLEND",
      "BUDGET",
      "CD",
      "CR",
      "EE",
      "EMP",
      "EXCHANGE",
      "FINANCE",
      "GL",
      "IMAGE",
      "INVENTORYAUX",
      "JOB",
      "JOBTASK",
      "LOCAL_SALES_TAX",
      "MEMORIZE",
      "NAME",
      "PJ",
      "SHIPPER",
      "SUBTASK",
      "TIMETICKET",
      "TJ"
    };

    public FileEntry() {
    }
  }
}
