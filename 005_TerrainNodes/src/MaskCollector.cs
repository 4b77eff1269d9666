/*
 * Writes masks either inline into a DataWriter or, in External mode, to separate files named by
 * the registered IMaskNamer. In External mode CollectMask only queues the mask with its index.
 * DeleteStaleMasks later saves the whole queue, clears it and removes mask files in the directory
 * that no queued name accounts for, so Mode must stay External between the two calls.
 */
using MoreLinq;
using GridNative;
using Core;
using Graph;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace TerrainNodes
{
    public sealed class MaskCollector : ICacheStore, IMaskCollector
    {
        private SaveMode mode;

        private readonly List<PendingMask> pendingMasks = new List<PendingMask>();

        public MaskCollector()
        {
        }

        public void ClearPending()
        {
            pendingMasks.Clear();
        }

        /// <summary>
        /// The inline format is a 32-bit byte count followed by that many bytes; the native buffer
        /// is copied into managed memory and freed with FreeCoTaskMem before anything is written.
        /// </summary>
        public void CollectMask(GridHandle mask, int index, DataWriter writer)
        {
            if (Mode == SaveMode.External)
            {
                pendingMasks.Add(new PendingMask(mask, index));
                return;
            }
            int sizeInBytes;
            IntPtr ptr = GridOperations.SaveMaskToMemory(mask, out sizeInBytes);
            byte[] array = new byte[sizeInBytes];
            Marshal.Copy(ptr, array, 0, sizeInBytes);
            Marshal.FreeCoTaskMem(ptr);
            writer.WriteInt32(sizeInBytes);
            writer.WriteBytes(array);
        }

        public void DeleteStaleMasks(string directory)
        {
            if (Mode == SaveMode.External)
            {
                IMaskNamer namer = ServiceLocator.Resolve<IMaskNamer>();
                // Names are taken before the queue is saved and cleared, since the clear would
                // leave nothing to compare files against.
                HashSet<string> keptNames = new HashSet<string>(pendingMasks.Select(delegate (PendingMask pending)
                {
                    return namer.GetMaskName(pending.Index);
                }));
                pendingMasks.ForEach(SavePending);
                pendingMasks.Clear();
                string searchPattern = namer.GetSearchPattern();
                // Any matching file whose path ends in none of the names just saved is deleted
                // (so a kept _Mask_100 does not keep a stale _Mask_1000); does nothing outside
                // External mode.
                System.IO.Directory.EnumerateFiles(directory, searchPattern)
                    .Where((string file) => !keptNames.Any(file.EndsWith))
                    .ForEach(System.IO.File.Delete);
            }
        }

        public SaveMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }

        private void SaveMask(GridHandle mask, int index)
        {
            // Resolved from ServiceLocator for each mask; the name goes as-is to
            // GridOperations.SaveMask.
            string fileName = ServiceLocator.Resolve<IMaskNamer>().GetMaskName(index);
            GridOperations.SaveMask(mask, fileName);
        }

        private void SavePending(PendingMask pending)
        {
            SaveMask(pending.Mask, pending.Index);
        }

        /// <summary>
        /// Holds a mask handle with its index until DeleteStaleMasks saves it.
        /// </summary>
        private struct PendingMask
        {
            public GridHandle Mask;

            public int Index;

            public PendingMask(GridHandle mask, int index)
            {
                Mask = mask;
                Index = index;
            }
        }
    }
}
