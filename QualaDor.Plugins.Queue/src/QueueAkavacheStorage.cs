/*
 * Stores a two-level priority task queue as two lists in the local live cache, one per generic
 * task type, each under its own key. Reads fetch a list and get an empty one when the key is
 * absent. Writes replace the whole list with InsertObject. GetTasks presents both lists as one
 * queue with every normal-priority task ahead of every low-priority one. Apart from GetTasks and
 * ReQueueTask, each public method holds one shared semaphore for its whole body.
 */
using Evrinor.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross;

namespace QualaDor.Plugins.Queue
{
    public class QueueAkavacheStorage<TQueueTaskTypeNormalPrio, TQueueTaskTypeLowPrio>
        : IQueueStorage where TQueueTaskTypeNormalPrio : class, IQueuedTask, new() where TQueueTaskTypeLowPrio : class, IQueuedTask, new()
    {
        /// <summary>
        /// The two keys must differ so that each priority's list is stored and replaced
        /// independently.
        /// </summary>
        string CacheNameNormalPrio = "QueueNormalPrio";
        string CacheNameLowPrio = "QueueLowPrio";
        /// <summary>
        /// Being static in a generic class, there is one semaphore per closed generic type, shared
        /// by all instances with the same two type arguments. A count of 1 makes it a mutex. It is
        /// not reentrant, so a method holding it must not call another method that also waits on
        /// it.
        /// </summary>
        static readonly SemaphoreSlim semaphoreSlim = new SemaphoreSlim(1, 1);

        async Task<List<TQueueTaskTypeNormalPrio>> GetNormalPrioRawTasks()
        {
            // GetOrCreateObject supplies an empty list when nothing is cached, so callers always
            // receive a list to work with.
            return await Mvx.Resolve<ILocalLiveCacheService>().GetOrCreateObject(CacheNameNormalPrio, () => new List<TQueueTaskTypeNormalPrio>());
        }

        async Task<List<TQueueTaskTypeLowPrio>> GetLowPrioRawTasks()
        {
            return await Mvx.Resolve<ILocalLiveCacheService>().GetOrCreateObject(CacheNameLowPrio, () => new List<TQueueTaskTypeLowPrio>());
        }

        /// <summary>
        /// Appends the list's items in their original order; passing an existing queue puts them
        /// behind its current contents, which GetTasks relies on to rank normal before low.
        /// </summary>
        Queue<IQueuedTask> FromListToQueue<TTargetQueueTaskType>(List<TTargetQueueTaskType> list, Queue<IQueuedTask> optionalTargetQueue = null) where TTargetQueueTaskType : IQueuedTask
        {
            Queue<IQueuedTask> targetQueue = optionalTargetQueue ?? new Queue<IQueuedTask>();
            Queue<TTargetQueueTaskType> sourceQueue = new Queue<TTargetQueueTaskType>(list);
            while(sourceQueue.Count > 0)
            {
                targetQueue.Enqueue(sourceQueue.Dequeue());
            }
            return targetQueue;
        }

        /// <summary>
        /// Drains the given queue completely and keeps only items of the requested type in order,
        /// e.g. [N1, L1, N2] for the normal type yields [N1, N2] and leaves the queue empty.
        /// </summary>
        List<TTargetQueueTaskType> FromQueueToList<TTargetQueueTaskType>(Queue<IQueuedTask> queue)
        {
            List<TTargetQueueTaskType> targetList = new List<TTargetQueueTaskType>();
            while (queue.Count>0)
            {
                IQueuedTask rawTask = queue.Dequeue();
                if (rawTask is TTargetQueueTaskType)
                {
                    targetList.Add((TTargetQueueTaskType)rawTask);
                }
            }
            return targetList;
        }

        /// <summary>
        /// Takes no lock, which lets EnqueueTask call it while already holding the semaphore.
        /// </summary>
        public async Task<Queue<IQueuedTask>> GetTasks()
        {
            var normalPrioTasks = await GetNormalPrioRawTasks();
            var normalPrioQueue = FromListToQueue(normalPrioTasks);
            var lowPrioTasks = await GetLowPrioRawTasks();
            return FromListToQueue(lowPrioTasks, normalPrioQueue);
        }

        public async Task<IQueuedTask> PeekTask()
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                List<TQueueTaskTypeNormalPrio> normalPrioTasks = await Mvx.Resolve<ILocalLiveCacheService>().GetObject<List<TQueueTaskTypeNormalPrio>>(CacheNameNormalPrio).FirstAsync();
                // Normal tasks are checked first, so a low-priority task is returned only when the
                // normal list has no non-null head.
                if (normalPrioTasks.FirstOrDefault() != null)
                {
                    return normalPrioTasks.First();
                }
                List<TQueueTaskTypeLowPrio> lowPrioTasks = await Mvx.Resolve<ILocalLiveCacheService>().GetObject<List<TQueueTaskTypeLowPrio>>(CacheNameLowPrio).FirstAsync();
                return lowPrioTasks.First();
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task ReQueueTask(IQueuedTask task)
        {
            // Removes the head of the list matching the task's priority type, not necessarily the
            // passed instance, then appends that task to the end of the same list. The semaphore
            // is released between the two steps.
            var removedTask = await DequeueTask(task);
            await EnqueueTask(removedTask);
        }

        public async Task EnqueueTask(IQueuedTask task)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                if (task is TQueueTaskTypeNormalPrio)
                {
                    // GetTasks returns both lists merged, and FromQueueToList below filters them
                    // back to this priority's type. The stored list therefore becomes its previous
                    // items plus the new task at the end.
                    var normalPrioTasks = await GetTasks();
                    normalPrioTasks.Enqueue((TQueueTaskTypeNormalPrio)task);
                    await Mvx.Resolve<ILocalLiveCacheService>().InsertObject(CacheNameNormalPrio, FromQueueToList<TQueueTaskTypeNormalPrio>(normalPrioTasks)).FirstAsync();
                }
                else if (task is TQueueTaskTypeLowPrio)
                {
                    var lowPrioTasks = await GetTasks();
                    lowPrioTasks.Enqueue((TQueueTaskTypeLowPrio)task);
                    await Mvx.Resolve<ILocalLiveCacheService>().InsertObject(CacheNameLowPrio, FromQueueToList<TQueueTaskTypeLowPrio>(lowPrioTasks)).FirstAsync();
                }
                else
                {
                    throw new Exception("No known QueueTask of this type");
                }
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<IQueuedTask> DequeueTask(IQueuedTask task)
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                if (task is TQueueTaskTypeNormalPrio)
                {
                    var taskList = await GetNormalPrioRawTasks();
                    // The parameter only selects which priority list to use; the removed item is
                    // always that list's first element.
                    TQueueTaskTypeNormalPrio removedTask = taskList.First();
                    taskList.RemoveAt(0);
                    await Mvx.Resolve<ILocalLiveCacheService>().InsertObject(CacheNameNormalPrio, taskList).FirstAsync();
                    return removedTask;
                }
                else if (task is TQueueTaskTypeLowPrio)
                {
                    var taskList = await GetLowPrioRawTasks();
                    TQueueTaskTypeLowPrio removedTask = taskList.First();
                    taskList.RemoveAt(0);
                    await Mvx.Resolve<ILocalLiveCacheService>().InsertObject(CacheNameLowPrio, taskList).FirstAsync();
                    return removedTask;
                }
                else
                {
                    throw new Exception("No known QueueTask of this type");
                }
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task<int> AmountOfTasks()
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                // The result is the combined size of both lists, e.g. 2 low and 3 normal tasks
                // give 5.
                var resultList = new List<IQueuedTask>();
                resultList.AddRange(await GetLowPrioRawTasks());
                resultList.AddRange(await GetNormalPrioRawTasks());
                return resultList.Count;
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }

        public async Task Clear()
        {
            await semaphoreSlim.WaitAsync();
            try
            {
                // Invalidating both keys empties the queue; the next read recreates empty lists
                // through GetOrCreateObject.
                await Mvx.Resolve<ILocalLiveCacheService>().InvalidateObject<Queue<TQueueTaskTypeLowPrio>>(CacheNameLowPrio);
                await Mvx.Resolve<ILocalLiveCacheService>().InvalidateObject<Queue<TQueueTaskTypeNormalPrio>>(CacheNameNormalPrio);
            }
            finally
            {
                semaphoreSlim.Release();
            }
        }
    }
}
