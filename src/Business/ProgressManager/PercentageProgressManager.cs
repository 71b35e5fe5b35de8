/*
 * Animates a percentage for a batch of items on a background task, creeping between real
 * completions instead of jumping. Start stores the step and item counts and runs ProgressMain; a
 * worker calls AddToCurrentValue per finished item and End makes the loop quit. Reported values
 * stay at or below 99.4 until the loop exits, which then always reports 100, also after End.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace PDFCompressor.Business.ProgressManager
{
    public class PercentageProgressManager
    {
        private int _steps;
        private Action<double> _percentageAction;
        /// <summary>
        /// Read by the progress task while another thread increments it.
        /// </summary>
        private volatile int _currentValue;
        private int _targetValue;
        private volatile bool _stopTask;
        private Task _progressTask;

        public void Start(int steps, int targetValue, Action<double> percentageAction)
        {
            _steps = steps;
            _percentageAction = percentageAction;
            _targetValue = targetValue;
            _progressTask = new Task(ProgressMain);
            _progressTask.Start();
        }

        public void AddToCurrentValue()
        {
            _currentValue++;
        }

        public void End()
        {
            _stopTask = true;
        }

        private void ProgressMain()
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            double step = 1;

            // With a target of 0 the loop never runs and 100 is reported at once.
            double oldCurrentValue = _currentValue;
            while (oldCurrentValue < _targetValue && _stopTask == false)
            {
                // The sleep is elapsed milliseconds over the current step, the mean time per step
                // so far.
                step = MakeProgressStep(oldCurrentValue, step, Convert.ToDouble(stopWatch.ElapsedMilliseconds)/step, _targetValue);

                double currentValue = Convert.ToDouble(_currentValue);
                if (oldCurrentValue != currentValue)
                {
                    while (oldCurrentValue < currentValue)
                    {
                        double nextTargetStep =
                            (((oldCurrentValue + 1)/Convert.ToDouble(_targetValue))*
                                              Convert.ToDouble(_steps)) - 1;

                        // One call exits this loop, since MakeProgressStep lifts step one above
                        // this target, after a 1 ms sleep.
                        while (step < nextTargetStep)
                        {
                            step = MakeProgressStep(oldCurrentValue, step, 1, currentValue);
                        }

                        oldCurrentValue++;
                    }
                }
            }
            _percentageAction(100);
        }

        private double MakeProgressStep(double currentValue, double step, double stepDuration, double targetValue)
        {
            double nextCurrentValue = currentValue + 1;
            double nextTargetStep = (((nextCurrentValue + 1)/Convert.ToDouble(_targetValue))*
                                                      Convert.ToDouble(_steps)) - 1;

            // Example with 500 steps, 4 items and currentValue 1: step is raised to 250 without a
            // report, then each call adds one up to 373, reporting 50.2% to 74.6%.
            double currentTargetStep = ((currentValue + 1)/Convert.ToDouble(_targetValue))*
                                                        Convert.ToDouble(_steps);

            if (step < currentTargetStep)
            {
                step = currentTargetStep;
            }

            double sleepTime = currentTargetStep/_steps;
            double durationToUse = sleepTime == 0 ? 100 : stepDuration;
            Thread.Sleep(Convert.ToInt32(durationToUse));

            if (step < nextTargetStep - 1)
            {
                step++;
                _percentageAction(Math.Min(step*100/Convert.ToDouble(_steps), 99.4));
            }

            return step;
        }
    }
}
