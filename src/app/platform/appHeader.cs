/*
 * Holds two build-wide constants: a version string and an app number.
 */
using System;

namespace app.platform
{
    class appHeader
    {
        public const String version = "v1.1.1";

        public const int app = 3;
    }
}
