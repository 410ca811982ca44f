/*
 * Holds the per-request state shared by every builder and translator: the database cursor used to
 * load records, lookups from file name, entity set and entity type to their file entry, and the
 * calling user's principal, which is also passed to ownership filters.
 */
using System.Collections.Generic;
using System.Security.Claims;
using Microsoft.OData.Edm;
using WebServices.Models.OData;

namespace WebServices.Services.OData
{
    internal class PilotODataContext
    {
        public PilotODataContext(ushort dbcur, Dictionary<string, FileEntry> fileEntries,
            Dictionary<IEdmEntitySet, FileEntry> setsToFileEntry, Dictionary<IEdmEntityType, FileEntry> entityToFileEntry,
            ClaimsPrincipal user)
        {
            DBcur = dbcur;
            FileEntries = fileEntries;
            SetsToFileEntry = setsToFileEntry;
            EntityToFileEntry = entityToFileEntry;
            User = user;
        }

        public ushort DBcur { get; }
        public Dictionary<IEdmEntitySet, FileEntry> SetsToFileEntry { get; }
        public Dictionary<IEdmEntityType, FileEntry> EntityToFileEntry { get; }
        public Dictionary<string, FileEntry> FileEntries { get; }
        public ClaimsPrincipal User { get; }
    }
}
