using System;

namespace Suikoden2SaveEditor.PSX
{
    /// <summary>
    /// The card and save file types that FileInfo gives figures for.
    /// </summary>
    public enum MemCardFileType
    {
        // the official 131072-byte card image, with no header
        MCR,
        DexDrive,
        PSV,
        PSP,
        VGM,
        PSX,
        TEMPLATE,
        SIMPLE,
        RAW
    }
}
