// Replacement for the missing FSG.Easing library: files import it but take nothing from it, so one type makes
// the namespace exist.
namespace FSG.Easing
{
    static class ImportedOnly
    {
    }
}
