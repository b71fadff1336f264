/*
 * A button, coloured by the InputBrush and TextBrush resources, that edits a string. A click opens
 * the host keyboard on the current Text and stores what it returns. Text is copied into Content,
 * and both properties raise PropertyChanged for bindings.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Resto.Front.Api.UI;

namespace Plugin.Sdk.Wpf.Controls
{
    public class TouchInputWithDescription : Button, INotifyPropertyChanged
    {
        private string _text;
        private IViewManager _viewManager;

        public TouchInputWithDescription()
        {
            SetResourceReference(BackgroundProperty, "InputBrush");
            SetResourceReference(ForegroundProperty, "TextBrush");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Text
        {
            get => _text;
            set
            {
                Content = _text = value;
                OnPropertyChanged();
            }
        }

        public IViewManager ViewManager
        {
            get => _viewManager;
            set
            {
                _viewManager = value;
                OnPropertyChanged();
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// The keyboard gets an empty title, a single line and at most 256 characters. A null
        /// result keeps the old text. ViewManager must be set before the first click.
        /// </summary>
        protected override void OnClick() => Text = ViewManager.ShowKeyboard(string.Empty, Text, false, 256) ?? Text;
    }
}
