/*
 * Invalid is 0, and the monthly and limited packages are 1 and 2.
 */
using UnityEngine;

public enum ePackageType
{
    Invalid = 0,
    MonthlyPackage = 1,
    LimitedPackage = 2,
}
