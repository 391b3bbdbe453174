/*
 * Times a delegate with a Stopwatch. RunTest resets and starts the watch, runs the code and
 * returns the whole milliseconds elapsed. TestMethod does this with a new stopwatch and logs the
 * result.
 */
using UnityEngine;
using System.Diagnostics;

public static class StopwatchExtensions
{
    public static long RunTest(this Stopwatch stopwatch, PerformanceTests.TestCode testFunction)
    {
        // Resetting before Start keeps earlier runs out of the reading; the watch keeps running
        // after the return.
        stopwatch.Reset();
        stopwatch.Start();
        testFunction();
        return stopwatch.ElapsedMilliseconds;
    }
    public static long RunPrintTest(this Stopwatch stopwatch, PerformanceTests.TestCode testFunction)
    {
        stopwatch.Reset();
        stopwatch.Start();
        testFunction();
        return stopwatch.ElapsedMilliseconds;
    }
}

public class TestClass
{
    public int IntField;
    public bool field;

    public int IntProperty { get; set; }
    public void VoidMethod() { }
}

public class PerformanceTest
{
    public static void TestMethod(PerformanceTests.TestCode testFunction)
    {
        Stopwatch stopwatch = new Stopwatch();
        // The long millisecond count is stored as a float for the log text.
        float elapsedMS = stopwatch.RunTest(testFunction);
        UnityEngine.Debug.Log("Time Elapsed " + elapsedMS + " miliseconds");
    }
}
