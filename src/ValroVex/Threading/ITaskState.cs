/*
 * Read-only view of a task's progress: its Job, a Nested ITaskState that can chain further, cancel
 * and success flags, a First-to-Last range in ValueUnits with the current Value, and derived
 * timing and status.
 */
using System;

using ValroVex;

namespace ValroVex.Threading
{
    public interface ITaskState
    {
        Job Job { get; }
        ITaskState Nested { get; }
        bool IsInJob { get; }
        bool Canceled { get; }
        bool Success { get; }

        ValueUnits ValueUnits { get; }
        Int64 First { get; }
        Int64 Last { get; }

        bool Undefined { get; }
        Int64 Value { get; }
        double Factor { get; }
        int Percent { get; }
        TimeSpan ElapsedTime { get; }
        TimeSpan EstimatedTime { get; }
        double Average { get; }
        String Status { get; }
        object Data { get; }
    }
}
