// Replacement for the missing Common library: files import it but take nothing from it, so one type makes the
// namespace exist.
namespace Common
{
    static class ImportedOnly
    {
    }
}
