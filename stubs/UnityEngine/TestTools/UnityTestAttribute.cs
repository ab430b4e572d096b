// Engine stand-in: UnityEngine.TestTools.UnityTestAttribute: runs an IEnumerator NUnit test as a coroutine, stepping frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using NUnit.Framework;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using NUnit.Framework.Internal.Builders;
using NUnit.Framework.Internal.Commands;

namespace UnityEngine.TestTools
{
    /// <summary>
    /// Marks an <c>IEnumerator</c> test method. The test runs as a coroutine on a hidden object while the player
    /// loop steps frames of 1/60 s (<see cref="PlayerLoop.Step"/>) until the enumerator ends, so each
    /// <c>yield return</c> (null, WaitForSeconds, WaitUntil, a nested IEnumerator, ...) waits as in the engine.
    /// An exception thrown by the test (an assertion failure too) fails it; so does running past
    /// <see cref="MaxFrames"/> frames.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public class UnityTestAttribute : NUnitAttribute, ISimpleTestBuilder, IImplyFixture, IWrapTestMethod
    {
        public const int MaxFrames = 100000;
        public const float FrameTime = 1f / 60f;

        private readonly NUnitTestCaseBuilder builder = new NUnitTestCaseBuilder();

        public TestMethod BuildFrom(IMethodInfo method, Test suite)
        {
            // NUnit refuses a non-void test without an expected result; the result is never compared.
            var parameters = new TestCaseParameters { ExpectedResult = new object() };
            var test = builder.BuildTestMethod(method, suite, parameters);
            parameters.HasExpectedResult = false;
            if (test.RunState == RunState.Runnable && !typeof(IEnumerator).IsAssignableFrom(method.ReturnType.Type))
            {
                test.RunState = RunState.NotRunnable;
                test.Properties.Set(PropertyNames.SkipReason, "A [UnityTest] method must return IEnumerator");
            }
            return test;
        }

        public TestCommand Wrap(TestCommand command)
        {
            return new UnityTestCommand(command.Test);
        }

        private sealed class UnityTestCommand : TestCommand
        {
            public UnityTestCommand(Test test) : base(test)
            {
            }

            public override TestResult Execute(TestExecutionContext context)
            {
                var testMethod = (TestMethod)Test;
                var routine = (IEnumerator)testMethod.Method.Invoke(context.TestObject, testMethod.Arguments);
                var driven = new TestRoutine(routine);
                var runner = new GameObject("UnityTest runner").AddComponent<UnityTestRunner>();
                Object.DontDestroyOnLoad(runner.gameObject);
                string failure = null;
                try
                {
                    runner.StartCoroutine(driven.Run());
                    for (var frames = 0; !driven.done; frames++)
                    {
                        if (runner == null)
                        {
                            failure = "The [UnityTest] coroutine's runner object was destroyed before the test ended (PlayerLoop.Reset during the test?).";
                            break;
                        }
                        if (frames >= MaxFrames)
                        {
                            failure = "The [UnityTest] did not end within " + MaxFrames + " frames.";
                            break;
                        }
                        PlayerLoop.Step(FrameTime);
                    }
                }
                finally
                {
                    if (runner != null) Object.DestroyImmediate(runner.gameObject);
                }
                driven.error?.Throw();
                if (failure != null) Assert.Fail(failure);
                context.CurrentResult.SetResult(ResultState.Success);
                if (context.CurrentResult.AssertionResults.Count > 0) context.CurrentResult.RecordTestCompletion();
                return context.CurrentResult;
            }
        }

        /// <summary>
        /// Steps the test's enumerator, running nested IEnumerators itself so that an exception anywhere in the test
        /// is kept (the player loop would only log it) and rethrown as the test's failure.
        /// </summary>
        private sealed class TestRoutine
        {
            private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public bool done;
            public ExceptionDispatchInfo error;

            public TestRoutine(IEnumerator routine)
            {
                stack.Push(routine);
            }

            public IEnumerator Run()
            {
                while (stack.Count > 0)
                {
                    var top = stack.Peek();
                    bool moved;
                    try
                    {
                        moved = top.MoveNext();
                    }
                    catch (Exception e)
                    {
                        error = ExceptionDispatchInfo.Capture(e);
                        break;
                    }
                    if (!moved)
                    {
                        stack.Pop();
                        continue;
                    }
                    var current = top.Current;
                    if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                    {
                        stack.Push(nested);
                        continue;
                    }
                    yield return current;
                }
                done = true;
            }
        }
    }

    /// <summary>The hidden behaviour that owns a [UnityTest]'s coroutine.</summary>
    internal sealed class UnityTestRunner : MonoBehaviour
    {
    }
}
