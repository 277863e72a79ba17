/*
 * Runs stored tasks one at a time on a background worker. Start launches one loop that peeks the
 * head task from IQueueStorage and runs it. The loop then removes, requeues or keeps the task,
 * depending on its Behavior and result. Enqueue stores a task and sets the waiter event, so a
 * pausing worker wakes early. Stop sets the stop flag, wakes the worker and blocks until the loop
 * sets the cancellation event. Storage and logging are resolved from Mvx on first use, and
 * PreTaskCondition and PostTaskCondition are overridable hooks around each pass.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using QualaDor.Plugins.Logger;
using MvvmCross;

namespace QualaDor.Plugins.Queue
{
    public class QueueService : IQueueService
    {
        private int _timeOutAfterTask = 30;
        private int _timeOutAfterTaskFailed = 30;
        private volatile bool _shouldStop;
        private bool _isExecuting;
        private IQueueStorage _storage;
        private ILogService _logService;

        /// <summary>
        /// Set by the worker when its loop exits; Stop waits on it.
        /// </summary>
        private AutoResetEvent _cancellationResetEvent = new AutoResetEvent(false);
        /// <summary>
        /// Cuts short the pauses inside the loop; Enqueue and Stop set it.
        /// </summary>
        private AutoResetEvent _waiterResetEvent = new AutoResetEvent(false);

        public IQueueStorage Storage
        {
            get
            {
                if (_storage == null)
                {
                    _storage = Mvx.Resolve<IQueueStorage>();
                }
                return _storage;
            }
        }

        protected ILogService LogService
        {
            get
            {
                _logService = _logService ?? Mvx.Resolve<ILogService>();
                return _logService;
            }
        }

        public async Task<Queue<IQueuedTask>> GetTasks()
        {
            return await Storage.GetTasks();
        }

        public void Stop()
        {
            _shouldStop = true;
            _waiterResetEvent.Set(); //Stop waiting on the next task
            // Blocks the caller until the worker loop exits, but only while a loop is running.
            if (_isExecuting)
            {
                _cancellationResetEvent.WaitOne(); //Wait until we can continue
            }
        }

        public async Task Enqueue(QueuedTask task)
        {
            await Storage.EnqueueTask(task);
            // Set after the store completes, so a worker pausing in PostTaskCondition or after a
            // failure picks the new task up without waiting out the full timeout.
            _waiterResetEvent.Set();
        }

        public void Start(bool stopIfNoTasks = false, int timeOutAfterTasksInSeconds = 30, int timeOutAfterTaskFailedInSeconds = 30)
        {
            // A second call while a loop runs only logs, and its timeout arguments are not
            // applied.
            if (_isExecuting)
            {
                LogService.Info("The queue is already being executed, only executing once");
                return;
            }
            _isExecuting = true;
            _timeOutAfterTask = timeOutAfterTasksInSeconds;
            _timeOutAfterTaskFailed = timeOutAfterTaskFailedInSeconds;
            // Clears any signal left by an earlier loop that ended with nobody waiting, so a Stop
            // during this run blocks until this loop ends.
            _cancellationResetEvent.Reset(); //Reset the reset event
            _shouldStop = false;
            Task.Run(async () =>
            {
                while (!_shouldStop)
                {
                    // Drops wake-ups from the previous pass; a task enqueued before this point is
                    // still found by the count check below.
                    _waiterResetEvent.Reset();
                    PreTaskCondition();

                    try
                    {
                        if (await Storage.AmountOfTasks() > 0)
                        {
                            LogService.Info("Attempting to execute the next task");
                            //We peek the item so that if any race conditions happen,
                            //it will be dequeued after the task finished (or failed) executing
                            var task = (await Storage.PeekTask()) as QueuedTask;


                            var success = await StartTask(task, Storage);

                            if (!success)
                            {
                                // After a failure the worker pauses up to _timeOutAfterTaskFailed
                                // seconds, then PostTaskCondition pauses again, so with the
                                // defaults it waits up to 30 + 30 = 60 seconds.
                                _waiterResetEvent.WaitOne(TimeSpan.FromSeconds(_timeOutAfterTaskFailed));
                            }
                        }
                        else if (stopIfNoTasks) //If there are no tasks and the the option to stop was selected
                        {
                            // The loop still runs PostTaskCondition, and its pause, before it
                            // exits.
                            _shouldStop = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from storage or from a task are logged and the loop goes on;
                        // the peeked task was not dequeued, so it runs again on the next pass.
                        LogService.Error("Failed to run tasks", ex);
                    }
                    PostTaskCondition();
                }
                // Releases Stop's wait; _isExecuting is cleared afterwards, so Start can launch a
                // new loop.
                _cancellationResetEvent.Set();
                _isExecuting = false;
            });
        }

        /// <summary>
        /// Returns true only for a Successful result; any other result applies task.Behavior and
        /// returns false, so the caller takes the failure pause.
        /// </summary>
        private async Task<bool> StartTask(QueuedTask task, IQueueStorage queueStorage)
        {
            var result = await task.Start();
            if (result == TaskResult.Successful)
            {
                await queueStorage.DequeueTask(task);
                LogService.Info("Task succesfully executed, removing from queue");
                return true;
            }
            LogService.Info("Task failed to execute");
            //Apply the rule
            switch (task.Behavior)
            {
                case TaskBehavior.DontRetry:
                    LogService.Info("Removing task from queue");
                    await queueStorage.DequeueTask(task);
                    break;
                case TaskBehavior.RetryIfFailed:
                    LogService.Info("Requeueing task");
                    await queueStorage.ReQueueTask(task);
                    break;
                case TaskBehavior.RetryAndKeepQueueIfFailed:
                    LogService.Info("Keep queue as is");
                    break;
                case TaskBehavior.RetryIfConditionFailed:
                    // Only a ConditionFailed result requeues; any other failure drops the task.
                    if (result == TaskResult.ConditionFailed)
                    {
                        LogService.Info("Requeueing Task");
                        await queueStorage.ReQueueTask(task);
                    }
                    else
                    {
                        LogService.Info("Removing task from queue");
                        await queueStorage.DequeueTask(task);
                    }
                    break;
            }
            return false;
        }

        /// <summary>
        /// An event that is called after each task finished execution
        /// </summary>
        public virtual void PostTaskCondition()
        {
            // Runs after every pass, including empty ones, so an idle queue is polled every
            // _timeOutAfterTask seconds unless Enqueue or Stop wake it.
            _waiterResetEvent.WaitOne(TimeSpan.FromSeconds(_timeOutAfterTask));
        }

        /// <summary>
        /// An event that is called before each task begins execution
        /// </summary>
        public virtual void PreTaskCondition()
        {

        }


        /// <summary>
        /// The time out after each task finished or failed
        /// </summary>
        public int TimeOutAfterTask { get => _timeOutAfterTask; set => _timeOutAfterTask = value; }

    }
}
