/*
 * Flags values are distinct powers of two, so A | C gives 5.
 */
using System;

[Flags]
public enum SimpleFlagsEnum
{
    A = 1,
    B = 2,
    C = 4,
    D = 8,
    E = 16
}
