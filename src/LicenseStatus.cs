internal enum LicenseStatus
{
    Invalid,
    Valid
}
