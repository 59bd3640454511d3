/*
 * Declares operations to show modal and modeless windows, display message boxes and close with a
 * dialog result.
 */
using System;
using System.Windows;

namespace ObdaLio.ViewModels {
    public interface IViewService
    {
        Nullable<bool> ShowDialog(Window dialog);
        void Show(Window dialog, EventHandler closeHandler);
        MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton button);
        void Close(bool dialogResult = true);
    }
}
