/*
 * Shows pages in the main window's frame (MainFrame) by key. Each page shown is kept in a history,
 * so GoBack returns to the page before; Parameter is what the last NavigateTo passed.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using VideoEditor.Infrastructure.Interface;

namespace VideoEditor.Infrastructure.Class
{
    /// <summary>
    /// 页面导航
    /// </summary>
    public class FrameNavigationService : IFrameNavigationService
    {
        private readonly Dictionary<string, Uri> pagesByKey = new Dictionary<string, Uri>();
        private readonly List<string> history = new List<string>();

        public string CurrentPageKey { get; private set; }

        public object Parameter { get; private set; }

        public void Configure(string key, Uri pageType)
        {
            pagesByKey[key] = pageType;
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            Show(pageKey, parameter);
            if (history.Count == 0 || history[history.Count - 1] != pageKey)
            {
                history.Add(pageKey);
            }
        }

        public void GoBack()
        {
            if (history.Count > 1)
            {
                history.RemoveAt(history.Count - 1);
                Show(history[history.Count - 1], null);
            }
        }

        private void Show(string pageKey, object parameter)
        {
            var frame = (Frame)Application.Current.MainWindow.FindName("MainFrame");
            Parameter = parameter;
            CurrentPageKey = pageKey;
            frame.Navigate(pagesByKey[pageKey]);
        }
    }
}
