/*
 * Two shared integer constants, HTML_SCALE and PRINT_RESOLUTION, with no logic.
 */
using System;

namespace CommonLibrary
{
    class Consts
    {
        public const Int32 HTML_SCALE = 4;
        public const Int32 PRINT_RESOLUTION = 203;
    }
}
