// Stand-in for the control vendor's content view base (SfContentView), written from its callers in this repo.
namespace Syncfusion.Maui.Core
{
    /// <summary>
    /// An <see cref="SfView"/> that shows a single <see cref="Content"/> view.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public partial class SfContentView : SfView
    {
        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(SfContentView), null, propertyChanged: OnContentChanged);

        public View Content
        {
            get => (View)this.GetValue(ContentProperty);
            set => this.SetValue(ContentProperty, value);
        }

        static void OnContentChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (SfContentView)bindable;
            if (oldValue is View oldView)
            {
                view.Children.Remove(oldView);
            }

            if (newValue is View newView)
            {
                view.Children.Add(newView);
            }

            view.OnContentChanged(oldValue, newValue);
            view.InvalidateMeasure();
        }

        /// <summary>Called after the content view changed.</summary>
        protected virtual void OnContentChanged(object oldValue, object newValue)
        {
        }
    }
}
