/*
 * Exposes app backgrounding and resuming as observable streams of untyped notifications.
 */
using System;

namespace Selrinor.Clients.Core.Services
{
    public interface IAppState
    {
        IObservable<object> WhenBackgrounding();
        IObservable<object> WhenResuming();
    }
}
