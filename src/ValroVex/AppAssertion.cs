namespace ValroVex
{
    // Named only through nameof in WGlobal (the Application key of the start marker)
    internal static class AppAssertion { }
}
