/*
 * Contract for running an Action on behalf of a Job, with Manage returning a bool.
 */
using System;

namespace ValroVex.Threading
{
    public interface IJobManager
    {
        bool Manage(Job job, Action execute);
    }
}
