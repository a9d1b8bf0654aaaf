/*
 * Bit flags for UV transform parts (scaling, rotation, translation), which can be combined.
 */
using System;
using TriLib;

namespace TriLib
{
    [System.Flags]
    public enum AiUVTransform
    {
        Scaling = 0x1,
        Rotation = 0x2,
        Translation = 0x4
    }
}
