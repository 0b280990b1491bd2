/*
 * Stands in for the result of an asynchronous call that the client gets back from group
 * operations. Every property returns a constant: no state, completed, succeeded and cancellable.
 * The client therefore sees each request as already finished when it returns.
 */
using Microsoft.Office.Uc;
using System;
using System.Runtime.InteropServices;

namespace OCConnector
{
    /// <summary>
    /// This class is used for asynchrounous Api return.
    /// </summary>
    [Guid("497D92AE-084A-4248-91BE-A8B07804A757")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public class IMAsynchronousOp : AsynchronousOperation, IAsynchronousOperation
    {
        public virtual object AsyncState { get { return null; } }
        public virtual int DiagnosticCode { get { return 0; } }
        public virtual bool IsCancellable { get { return true; } }
        public virtual bool IsCompleted { get { return true; } }
        public virtual bool IsSucceeded { get { return true; } }
        public virtual int StatusCode { get { return 1; } }

        /// <summary>
        /// Has no effect, since IsCompleted already reports true.
        /// </summary>
        public virtual void CancelOperation()
        {
        }
    }
}
