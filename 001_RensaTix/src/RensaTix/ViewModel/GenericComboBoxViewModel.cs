using Microsoft.Maui.Controls;
using System;
using System.ComponentModel;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// ViewModel para combo box genérico con selección múltiple de imágenes
    /// </summary>
    public partial class GenericComboBoxViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        private ImageSource? _icon;
        private string? _title;
        private string? _description;
        private bool _isSelected;
        private string? _base64;
        private string? _mimeType;

        /// <summary>
        /// Ícono/imagen a mostrar en el combo
        /// </summary>
        public ImageSource? Icon
        {
            get => _icon;
            set
            {
                // Icon, Title and Description raise PropertyChanged on every set, even when the
                // value is unchanged.
                _icon = value;
                OnPropertyChanged(nameof(Icon));
            }
        }

        /// <summary>
        /// Título principal de la opción
        /// </summary>
        public string? Title
        {
            get => _title;
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        /// <summary>
        /// Descripción secundaria de la opción
        /// </summary>
        public string? Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        /// <summary>
        /// Indica si esta opción está seleccionada (para selección múltiple)
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Equal values raise nothing, so setting the same state twice notifies once.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    OnPropertyChanged(nameof(IsSelected));

                    // SelectedChanged fires only on a false-to-true change. Deselecting raises
                    // PropertyChanged only.
                    if (_isSelected)
                        SelectedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Código base64 de la imagen seleccionada (solo se usa cuando está seleccionada)
        /// </summary>
        public string? Base64
        {
            get => _base64;
            set
            {
                // Uses ordinal string equality, so only a different string, or a change to or from
                // null, notifies.
                if (_base64 != value)
                {
                    _base64 = value;
                    OnPropertyChanged(nameof(Base64));
                }
            }
        }

        /// <summary>
        /// Mime-type de la imagen seleccionada (solo se usa cuando está seleccionada)
        /// </summary>
        public string? MimeType
        {
            get => _mimeType;
            set
            {
                if (_mimeType != value)
                {
                    _mimeType = value;
                    OnPropertyChanged(nameof(MimeType));
                }
            }
        }

        /// <summary>
        /// Evento que se dispara cuando la opción pasa a estar seleccionada
        /// </summary>
        /// <summary>
        /// The key a choice is told apart by; the title is only display text.
        /// </summary>
        public string? Kind { get; set; }

        public event EventHandler? SelectedChanged;

        /// <summary>
        /// Virtual so derived view models can extend notification. Handlers are read once into a
        /// local by ?. before the call, so a handler removed meanwhile does not cause a null call.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
