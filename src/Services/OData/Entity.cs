/*
 * Identifies a database record by its file entry and DMA. Run gives callers access to the record:
 * it either uses a record that was already loaded or loads one on demand through the database
 * cursor. Equality compares only the DMA.
 */
using System;
using Belrelor;
using WebServices.Models.OData;

namespace WebServices.Services.OData
{
    public class Entity : IEquatable<Entity>
    {
        public Entity(FileEntry fileEntry, ulong dma, ushort dbcur)
        {
            FileEntry = fileEntry;
            DMA = dma;
            Dbcur = dbcur;
        }

        public Entity(FileEntry fileEntry, ulong dma, ManagedMMD record)
        {
            FileEntry = fileEntry;
            DMA = dma;
            Record = record;
            Dbcur = 0;
        }

        public FileEntry FileEntry { get; }
        public ulong DMA { get; }
        public ManagedMMD Record { get; }
        public ushort Dbcur { get; }

        /// <summary>
        /// When Record holds a native handle, the action runs on it and the caller keeps ownership.
        /// Otherwise the record is loaded by Dbcur and DMA and then freed in finally, even when the
        /// action throws.
        /// </summary>
        public void Run(Action<ManagedMMD> action)
        {
            if (Record.Native != IntPtr.Zero)
            {
                action(Record);
                return;
            }

            ManagedMMD fileRecord = default;
            try
            {
                fileRecord = ManagedMMD.GetMMD(Dbcur, DMA);
                action(fileRecord);
            }
            finally
            {
                if (fileRecord.Native != IntPtr.Zero)
                {
                    ManagedMMD.FreeMMD(fileRecord.Native);
                }
            }
        }

        /// <summary>
        /// Follows the same loading and freeing rule as the other Run and returns the action's
        /// result.
        /// </summary>
        public T Run<T>(Func<ManagedMMD, T> action)
        {
            if (Record.Native != IntPtr.Zero)
            {
                return action(Record);
            }

            ManagedMMD fileRecord = default;
            try
            {
                fileRecord = ManagedMMD.GetMMD(Dbcur, DMA);
                return action(fileRecord);
            }
            finally
            {
                if (fileRecord.Native != IntPtr.Zero)
                {
                    ManagedMMD.FreeMMD(fileRecord.Native);
                }
            }
        }

        public bool Equals(Entity other)
        {
            // A null other counts as DMA 0, so it equals an entity whose DMA is 0.
            return (other?.DMA ?? 0ul) == DMA;
        }
    }
}
