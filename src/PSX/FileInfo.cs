using System;

using PSX = Suikoden2SaveEditor.PSX;

namespace Suikoden2SaveEditor.PSX
{
    /// <summary>
    /// Header size, save count and offsets for each supported card file type.
    /// </summary>
    public struct FileInfo
    {
            public MemCardFileType type
            {
                get;
                set; // can be 'locked' by making 'set' private like so : 'private set'
            }
            /// <summary>
            /// Bytes that come before the card data. For SIMPLE, RAW and any unlisted type this is
            /// 0.
            /// </summary>
            public Int32 ExtraHeaderLength
            {
                get
                {
					switch (type)
					{
	                    case MemCardFileType.DexDrive:
		                    return 0xF40;
						case MemCardFileType.PSV:
							return 132;
	                    case MemCardFileType.PSP:
		                    return 128;
						case MemCardFileType.VGM:
							return 64;
						case MemCardFileType.PSX:
						    return 54;
						case MemCardFileType.TEMPLATE:
						    return 12;
						default:
							return 0;
					}
                }
            }
            
            /// <summary>
            /// Single-save formats hold one block. All other types hold a whole 15-save card.
            /// </summary>
            public Int32 MaxNumberOfSaves
            {
                get
                {
					switch (type)
					{
						// 1 save files
						case MemCardFileType.PSV:
						case MemCardFileType.PSX:
						case MemCardFileType.SIMPLE:
						case MemCardFileType.RAW: // this is not a 'real' file type
						case MemCardFileType.TEMPLATE: // neither is this one
							return 1;
						default: // others are 15 save files
							return 15;
					}
                }
            }

            public Boolean ContainsHeader
            {
				get
				{
					switch (type)
					{
						case MemCardFileType.RAW:
                            return false;
                        default:
                            return true;
					}
				}
            }

            // the official Sony and PSV do not have the header appended, so this changes the value
            public Int32 FirstRegionStringOffset
            {
                // For DexDrive this is 128 + 3904 + 10 = 4042, and for TEMPLATE it is 10 + 12 =
                // 22.
                get
                {
					switch (type)
					{
                        case MemCardFileType.RAW:
                            throw new Exception("PSX::FileInfo::FirstRegionStringOffset reports: Can't look for region string if there is no header.");
						case MemCardFileType.PSV:
							return 100;
						case MemCardFileType.PSX:
							return 0;
						case MemCardFileType.SIMPLE: 
							return 10;
						case MemCardFileType.TEMPLATE: 
							return 10 + ExtraHeaderLength;
						default:
							return 128 + ExtraHeaderLength + 10;
					}
                }
            }
            
            // size of header  + first save is the usual, but the offsets are 8192,
            // so we'll add those separately
            public Int32 DataStartOffset
            {
                get
                {
					// For 15-save files this skips the header and the first 8192-byte block, e.g.
					// VGM gives 64 + 8192 = 8256.
					if (MaxNumberOfSaves == 15)
					{
						return ExtraHeaderLength + 0x2000;
					}
					else
                        if ((type == MemCardFileType.PSV) || (type == MemCardFileType.PSX))
					{
						return ExtraHeaderLength;
					}
					else
						if (type == MemCardFileType.SIMPLE)
					{
						return 128;
					}
					else
                        if (type == MemCardFileType.TEMPLATE)
					{
						return ExtraHeaderLength + 128;
					}
					else
                    {
                        return 0;
                    }
                }
            }
            
            /// <summary>
            /// VGM gives 64 + 131072 = 131136, and PSV gives 132 + 8192 = 8324.
            /// </summary>
            public Int32 Size
            {
                get
                {
					// Official files are 131072
					if (MaxNumberOfSaves == 15)
					{
						return ExtraHeaderLength + 131072;
					}
                    else
					// Others are 8192
					{
						return DataStartOffset + 0x2000;
					}
                }
            }
       }
    }
