/*
 * Stand-in for CppEmbLicenseKeyManagerWrapper.dll, the device's licence store.
 * The store cannot be had here, so it always refuses: both calls return false and write nothing,
 * whatever is asked. No key, file, setting or environment variable makes it answer otherwise.
 */
/* Returns are Win32 BOOLs (int), as the managed side marshals bool. */
int getKey(const char *keyName, char *keyValue)
{
    (void)keyName;
    (void)keyValue;
    return 0;
}

int getSerialNumber(char *serialNumber)
{
    (void)serialNumber;
    return 0;
}
