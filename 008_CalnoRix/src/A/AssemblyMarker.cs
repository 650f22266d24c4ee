namespace A
{
    class AssemblyMarker
    {
    }

}
