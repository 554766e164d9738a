/*
 * Defines a retry callback type that returns an IEnumerator, so the retry can be run step by step.
 */
using System.Collections;

namespace Common.Error
{
    public delegate IEnumerator RetryFunction();
}
