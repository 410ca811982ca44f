/*
 * Contract for an entity aimed at one record, giving its file description and the record's DMA.
 */
using WebServices.Models.OData;
using WebServices.Services.OData;

namespace WebServices.Services.OData {
  /// <summary>
  /// Represents an entity type aimed at a single record.
  /// </summary>
  interface ISpecificEntity {
    FileEntry FileEntry { get; }
    ulong DMA { get; }
  }
}
