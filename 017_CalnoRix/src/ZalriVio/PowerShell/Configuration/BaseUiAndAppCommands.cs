namespace ZalriVio.PowerShell.Configuration
{
}
