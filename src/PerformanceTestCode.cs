namespace PerformanceTests
{
    // The code a performance test times.
    public delegate void TestCode();
}
