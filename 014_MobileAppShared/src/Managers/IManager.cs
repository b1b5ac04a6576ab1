/*
 * Base contract that adds a Reset method to INotifyPropertyChanged for the managers built on it.
 */
using System.ComponentModel;

namespace MobileApp.Shared.Managers;

public interface IManager
    : INotifyPropertyChanged
{
    void Reset();
}
