/*
 * Records reversible edits to annotations, form fields and form widgets, and replays them as undo
 * and redo steps. Each command class holds one change and knows how to apply it backwards or
 * forwards: annotation add and remove go through caller-supplied callbacks, while property edits
 * store the old and new values. ChangeTracker keeps two stacks. RegisterChange pushes a new
 * command and empties the redo stack. Undo pops a command, runs its Undo and pushes it onto the
 * redo stack, and Redo does the mirror image. While a command runs, a flag makes RegisterChange
 * drop anything registered, and CanUndo and CanRedo raise PropertyChanged whenever a stack becomes
 * empty or non-empty.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Graphics;
using Microsoft.VisualBasic;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Records the add/remove/edit operation done for a particular annotation on the PDF.
    /// </summary>
    internal sealed class AnnotationAddRemoveCommand : IChangeCommand
    {
        /// <summary>
        /// The single-annotation constructor sets this field and its two callbacks, and the list
        /// constructor sets the other three. Each instance therefore works in exactly one of the
        /// two modes.
        /// </summary>
        private Annotation annotation;
        private List<Annotation> annotations;
        private System.Action<Annotation> annotationUndoCallBack;        
        private System.Action<Annotation> annotationRedoCallBack;        
        /// <summary>
        /// List-mode callbacks get the whole list in one call, so a change to many annotations is
        /// undone or redone as one step.
        /// </summary>
        private System.Action<List<Annotation>> annotationsUndoCallBack;        
        private System.Action<List<Annotation>> annotationsRedoCallBack;        

        /// <summary>
        /// The command has no add or remove logic of its own. It only calls back with the stored
        /// annotation, so the callbacks alone decide what undoing and redoing mean.
        /// </summary>
        internal AnnotationAddRemoveCommand(Annotation annotation, System.Action<Annotation> undoCallBackFunction, System.Action<Annotation> redoCallBackFunction)
        {
            this.annotation = annotation;
            this.annotationUndoCallBack = undoCallBackFunction;
            this.annotationRedoCallBack = redoCallBackFunction;
        }

        /// <summary>
        /// The list reference is stored as given, not copied. If the caller later changes that
        /// list, Undo and Redo pass the changed contents.
        /// </summary>
        internal AnnotationAddRemoveCommand(List<Annotation> annotations, System.Action<List<Annotation>> undoCallBackFunction, System.Action<List<Annotation>> redoCallBackFunction)
        {
            this.annotations = annotations;
            this.annotationsUndoCallBack = undoCallBackFunction;
            this.annotationsRedoCallBack = redoCallBackFunction;
        }

        public void Redo()
        {
            // Single-annotation mode is checked first. If its annotation or callback is missing,
            // list mode is tried. If neither mode is complete, the call does nothing.
            if (annotation != null && annotationRedoCallBack != null)
            {
                this.annotationRedoCallBack(annotation);
            }
            else if (annotations != null && annotationsRedoCallBack != null)
            {
                this.annotationsRedoCallBack(annotations);
            }
        }

        public void Undo()
        {
            // Uses the same precedence as Redo: the single-annotation callback first, then the
            // list callback, otherwise nothing.
            if (annotation != null && annotationUndoCallBack != null)
            {
                this.annotationUndoCallBack(annotation);
            }
            else if (annotations != null && annotationsUndoCallBack != null)
            {
                this.annotationsUndoCallBack(annotations);
            }
        }
    }

    /// <summary>
    /// Records the edit operation for the properties of a specified annotation with its old and new values.
    /// </summary>
    internal sealed class AnnotationEditCommand : IChangeCommand
    {
        #region Fields

        /// <summary>
        /// Chooses the branch in SetPropertyValue. Names without a special case are set by
        /// reflection on the annotation's runtime type.
        /// </summary>
        private string propertyName;
        private Annotation annotation;
        /// <summary>
        /// The values are boxed. Each one must have the exact type its branch unboxes to, for
        /// example a RectF for "Bounds" or a float for "BorderWidth".
        /// </summary>
        private object oldValue;
        private object newValue;

        #endregion

        #region Constructors

        public AnnotationEditCommand(Annotation annotation, string propertyName, object oldValue, object newValue)
        {
            this.annotation = annotation;
            this.propertyName = propertyName;
            this.oldValue = oldValue;
            this.newValue = newValue;
        }
    
        #endregion

        #region Public Members
        public void Redo()
        {
            // A null newValue makes Redo do nothing, so a property can never be redone back to
            // null through this command.
            if (newValue != null)
            {
                SetPropertyValue(newValue);
            }
        }

        public void Undo()
        {
            // A null oldValue makes Undo do nothing, so an edit that started from null cannot be
            // reverted here.
            if (oldValue != null)
            {
                SetPropertyValue(oldValue);
            }
        }

        /// <summary>
        /// Shared by Undo and Redo; it writes one value to the recorded property. Example: "Bounds"
        /// with a boxed RectF on a StampAnnotation sets StampAnnotation.Bounds. The same name on an
        /// annotation type not listed below leaves the annotation unchanged.
        /// </summary>
        internal void SetPropertyValue(object value)
        {
            if (annotation != null)
            {
                if (propertyName == "Bounds")
                {
                    // This is an unboxing cast, so the value must be a boxed RectF. A boxed Rect
                    // or any other type throws InvalidCastException before any annotation is
                    // touched.
                    RectF bounds = (RectF)value;
                    // Bounds are set through the concrete type. Only these five types respond to
                    // "Bounds".
                    if (annotation is InkAnnotation)
                    {
                        (annotation as InkAnnotation)!.Bounds = bounds;
                    }
                    else if (annotation is ShapeAnnotation)
                    {
                        (annotation as ShapeAnnotation)!.Bounds = bounds;
                    }
                    else if (annotation is StampAnnotation)
                    {
                        (annotation as StampAnnotation)!.Bounds = bounds;
                    }
                    else if (annotation is StickyNoteAnnotation)
                    {
                        (annotation as StickyNoteAnnotation)!.Bounds = bounds;
                    }
                    else if (annotation is FreeTextAnnotation)
                    {
                        (annotation as FreeTextAnnotation)!.Bounds = bounds;
                    }
                }
                else if (propertyName == "FillColor")
                {
                    // Only shape and free-text annotations take "FillColor"; the value must be a
                    // boxed Color.
                    if (annotation is ShapeAnnotation)
                    {
                        (annotation as ShapeAnnotation)!.FillColor = (Color)value;
                    }
                    else if (annotation is FreeTextAnnotation)
                    {
                        (annotation as FreeTextAnnotation)!.FillColor = (Color)value;
                    }
                }
                else if (propertyName == "BorderWidth")
                {
                    // The value must be a boxed float, because a boxed double fails this unboxing
                    // cast. Shape, ink and free-text annotations are the only types handled.
                    if (annotation is ShapeAnnotation)
                    {
                        (annotation as ShapeAnnotation)!.BorderWidth = (float)value;
                    }
                    else if (annotation is InkAnnotation)
                    {
                        (annotation as InkAnnotation)!.BorderWidth = (float)value;
                    }
                    else if (annotation is FreeTextAnnotation)
                    {
                        (annotation as FreeTextAnnotation)!.BorderWidth = (float)value;
                    }
                }
                else if (propertyName == "Text")
                {
                    // Free-text annotations receive the text through their own property. Every
                    // other annotation type receives it through Annotation.Text.
                    if (annotation is FreeTextAnnotation)
                    {
                        (annotation as FreeTextAnnotation)!.Text = (string)value;
                    }
                    else
                    {
                        annotation.Text = (string)value;
                    }
                }
                else if (propertyName == "FontSize")
                {
                    // The font size is stored as a double and narrowed to float, so 12.0 becomes
                    // 12f. A value of any other type, or an annotation that is not free text, is
                    // ignored.
                    if (annotation is FreeTextAnnotation && value is double)
                    {
                        double fontSizeDouble = (double)value;
                        (annotation as FreeTextAnnotation)!.FontSize = (float)fontSizeDouble;
                    }
                }
                else if (propertyName == "BorderColor")
                {
                    // Only free-text annotations handle "BorderColor"; other types ignore it.
                    if (annotation is FreeTextAnnotation)
                    {
                        (annotation as FreeTextAnnotation)!.BorderColor = (Color)value;
                    }
                }
                else if (!string.IsNullOrEmpty(propertyName))
                {
                    // Fallback for every other non-empty name. Reflection looks up a public
                    // property with that name on the runtime type and sets it. If no such property
                    // exists, the null-conditional chain stops and nothing changes.
                    annotation?.GetType()?.GetProperty(propertyName)?.SetValue(annotation, value);
                }
            }
        }
        #endregion
    }
    #region FormFieldEditCommand

    /// <summary>
    /// Represents a reversible operation that records and allows reverting changes made to a form field.
    /// </summary>
    /// <remarks>Use this command class to implement undo/redo or versioning functionality for form field
    /// edits. When the edit occurs, pass the recorded changes to the constructor. The <see
    /// cref="Undo"/> method restores the previous value, while the <see cref="Redo"/> method re-applies the new value.
    /// This is commonly used in applications that require user-friendly change tracking and reversal of user
    /// actions.</remarks>
    internal sealed class FormFieldEditCommand : IChangeCommand
    {
        #region Fields

        /// <summary>
        /// Undo and Redo replay the records in list order.
        /// </summary>
        private List<FormFieldChangeRecord> formFieldChanges;

        #endregion

        #region Internal Properties

        /// <summary>
        /// True only when the list constructor was used. ChangeTracker reads it to set
        /// IsBulkFormChangeInProgress while this command runs.
        /// </summary>
        internal bool IsBulkEdit { get; }

        #endregion

        #region Constructors

        internal FormFieldEditCommand(List<FormFieldChangeRecord> formFieldChanges)
        {
            this.formFieldChanges = formFieldChanges;
            IsBulkEdit = true;
        }

        /// <summary>
        /// Wraps the single record in a one-element list so SetPropertyValues has a single code
        /// path; IsBulkEdit stays false.
        /// </summary>
        internal FormFieldEditCommand(FormFieldChangeRecord formFieldChanges)
        {
            this.formFieldChanges = new List<FormFieldChangeRecord>() { formFieldChanges };
        }

        #endregion

        #region Public Methods

        /// <inheritdoc/>
        public void Redo()
        {
            SetPropertyValues(false);
        }

        /// <inheritdoc/>
        public void Undo()
        {
            SetPropertyValues(true);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// When isOldValue is true it applies each record's OldValue (undo); otherwise it applies
        /// NewValue (redo). The branch taken depends on the runtime types of both the value and the
        /// field.
        /// </summary>
        internal void SetPropertyValues(bool isOldValue)
        {
            foreach (var formFieldChange in formFieldChanges)
            {
                object? value = isOldValue ? formFieldChange.OldValue : formFieldChange.NewValue;
                // A bool recorded under "IsHidden" sets visibility. Execution then continues to
                // the field-type checks, where the checkbox branch excludes that name so
                // visibility is not also taken as the checked state.
                if (value is bool isHidden)
                {
                    if (formFieldChange.PropertyName == "IsHidden")
                    {
                        formFieldChange.FormField.IsHidden = isHidden;
                    }
                }
                if (formFieldChange.FormField is TextFormField textFormField)
                {
                    // A string on a text field becomes its text. The continue skips the remaining
                    // checks for this record.
                    if (value is string text)
                    {
                        textFormField.Text = text;
                        continue;
                    }
                }
                if (formFieldChange.FormField is CheckboxFormField checkboxFormField)
                {
                    // Example: a record made with the three-argument constructor has a null
                    // PropertyName. If it holds false, the checkbox becomes unchecked.
                    if (value is bool isChecked && formFieldChange.PropertyName != "IsHidden")
                    {
                        checkboxFormField.IsChecked = isChecked;
                    }
                    else if (value is not bool && Information.IsNumeric(value))
                    {
                        checkboxFormField.CheckedIndex = Convert.ToInt32(value);
                    }
                }
                else if (formFieldChange.FormField is RadioButtonFormField radioButtonFormField)
                {
                    // Radio-button and combo-box selections are restored by item text, and
                    // continue ends the record.
                    if (value is string selectedItem)
                    {
                        radioButtonFormField.SelectedItem = selectedItem;
                        continue;
                    }
                }
                else if (formFieldChange.FormField is ComboBoxFormField comboBoxFormField)
                {
                    if (value is string selectedValue)
                    {
                        comboBoxFormField.SelectedItem = selectedValue;
                        continue;
                    }
                }
                else if (formFieldChange.FormField is ListBoxFormField listBoxFormField)
                {
                    // List boxes restore the whole selection by assigning the recorded
                    // ObservableCollection<string> instance.
                    if (value is System.Collections.ObjectModel.ObservableCollection<string> multipleSelectedItem)
                    {
                        listBoxFormField.SelectedItems = multipleSelectedItem;
                    }
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Record form field properties change like field value, visibility.
    /// </summary>
    internal sealed class FormFieldChangeRecord
    {
        /// <summary>
        /// Leaves PropertyName null, so a bool value from this record is treated as a checked
        /// state, never as visibility.
        /// </summary>
        internal FormFieldChangeRecord(FormField formField, object? oldValue, object? newValue)
        {
            this.FormField = formField;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        /// <summary>
        /// Use this form for changes that depend on a name, such as "IsHidden".
        /// </summary>
        internal FormFieldChangeRecord(FormField formField, object? oldValue, object? newValue, string propertyName)
        {
            this.FormField = formField;
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.PropertyName = propertyName;
        }

        /// <summary>
        /// Sets only the field. OldValue, NewValue and PropertyName stay null until the caller
        /// assigns them through the setters.
        /// </summary>
        internal FormFieldChangeRecord(FormField formField)
        {
            this.FormField = formField;
        }
        internal FormField FormField { get; }
        internal object? OldValue { get; set; }
        internal object? NewValue { get; set; }
        internal string? PropertyName { get; set; }
    }

    #endregion

    #region FormWidgetEditCommand
    /// <summary>
    /// Represents a reversible operation that allows changing property values of a <see cref="Widget"/> and undoing
    /// those changes.
    /// </summary>
    /// <remarks>Use this command to encapsulate property changes on a <see cref="Widget"/>, enabling undo
    /// functionality in scenarios where property modifications need to be reverted.</remarks>
    internal sealed class FormWidgetEditCommand : IChangeCommand
    {
        #region Fields

        /// <summary>
        /// May be null, in which case Undo and Redo do nothing.
        /// </summary>
        internal FormWidgetChangeRecord? FormWidgetChanges;

        #endregion

        #region Constructors

        internal FormWidgetEditCommand(FormWidgetChangeRecord? FormWidgetChanges) 
        {
            this.FormWidgetChanges = FormWidgetChanges;
        }

        #endregion

        #region Public Members

        /// <inheritdoc/>
        public void Redo()
        {
            SetPropertyValues(false);
        }

        /// <inheritdoc/>
        public void Undo()
        {
            SetPropertyValues(true);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Applies OldValue for undo and NewValue for redo. A property is set only when the name
        /// matches and the value has exactly the expected type. Example: "BorderWidth" with a boxed
        /// 2f sets the width to 2, while a boxed 2.0 double fails the float test and is ignored.
        /// </summary>
        internal void SetPropertyValues(bool isOldValue)
        {
            if (FormWidgetChanges != null)
            {
                object? value = isOldValue ? FormWidgetChanges.OldValue : FormWidgetChanges.NewValue;
                var item = FormWidgetChanges.FieldWidget;
                if (FormWidgetChanges.PropertyName == "BackgroundColor" && value is Color backgroundColor)
                {
                    item.BackgroundColor = backgroundColor;
                }
                if (FormWidgetChanges.PropertyName == "BorderColor" && value is Color borderColor)
                {
                    item.BorderColor = borderColor;
                }
                if (FormWidgetChanges.PropertyName == "ForegroundColor" && value is Color foregroundColor)
                {
                    item.ForegroundColor = foregroundColor;
                }                
                if (FormWidgetChanges.PropertyName == "BorderWidth" && value is float borderWidth)
                {
                    item.BorderWidth = borderWidth;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Record the changes made to a single form widget like forecolor, backcolor and borderColor.
    /// </summary>
    internal sealed class FormWidgetChangeRecord(Widget fieldWidget, object? oldValue, object? newValue, string? propertyName)
    {
        /// <summary>
        /// Values from the primary constructor initialise these properties. The widget is fixed;
        /// the rest can be reassigned later.
        /// </summary>
        internal Widget FieldWidget { get; } = fieldWidget;
        internal object? OldValue { get; set; } = oldValue;
        internal object? NewValue { get; set; } = newValue;
        internal string? PropertyName { get; set; } = propertyName;
    }
    #endregion

    /// <summary>
    /// Owns the undo and redo history. Undo and Redo run only when CanUndo or CanRedo is true, and
    /// both flags are recomputed from the stack counts after every change to the stacks.
    /// </summary>
    internal sealed class ChangeTracker : System.ComponentModel.INotifyPropertyChanged
    {
        #region Fields
        private bool canUndo;
        private bool canRedo;
        #endregion

        #region Properties

        /// <summary>
        /// True while a command's Undo or Redo runs. During that time RegisterChange discards
        /// anything pushed, so replaying a change is not recorded as a new one.
        /// </summary>
        internal bool UndoRedoOperationInProgress { get; set; }

        internal bool CanUndo
        {
            get
            {
                return canUndo;
            }

            set
            {
                // PropertyChanged is raised only when the value actually changes, so recomputing
                // the same state is silent.
                if (canUndo != value)
                {
                    canUndo = value;
                    OnPropertyChanged("CanUndo");
                }
            }
        }

        internal bool CanRedo
        {
            get
            {
                return canRedo;
            }

            set
            {
                if (canRedo != value)
                {
                    canRedo = value;
                    OnPropertyChanged("CanRedo");
                }
            }
        }

        /// <summary>
        /// True only while the command being undone or redone is a bulk FormFieldEditCommand. Both
        /// Undo and Redo set it back to false at the end.
        /// </summary>
        internal bool IsBulkFormChangeInProgress { get; private set; }

        #endregion

        #region UI Commands

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        #endregion

        #region Public Methods

        internal void Undo()
        {
            if (CanUndo)
            {
                // Each time a new command is added (RegisterChange), to prevent other commands from interfering the change, 
                // this avoids new element are added unintentionally while executing Undo/Redo.
                UndoRedoOperationInProgress = true;

                IChangeCommand command = UndoStack.Pop();
                // Set before command.Undo so that code reacting to the field changes can tell a
                // bulk form edit is being replayed.
                IsBulkFormChangeInProgress = (command is FormFieldEditCommand formFieldEditCommand && formFieldEditCommand.IsBulkEdit);
                //// Each IChangeCommand will implement how to undo itself
                command.Undo();

                // The undone command moves to the redo stack so that Redo can reapply it.
                // IsBulkFormChangeInProgress is cleared only after CanUndo and CanRedo update, so
                // handlers of those notifications still see it set.
                RedoStack.Push(command);
                UndoRedoOperationInProgress = false;
                UpdateCanUndo();
                UpdateCanRedo();
                IsBulkFormChangeInProgress = false;
            }
        }

        internal void Redo()
        {
            if (CanRedo)
            {
                // Each time a new command is added (RegisterChange), to prevent other commands from interfering the change, 
                // this avoids new element are added unintentionally while executing Undo/Redo.
                UndoRedoOperationInProgress = true;

                // Same steps as Undo in the other direction: pop from redo, run Redo, push onto
                // undo.
                IChangeCommand command = RedoStack.Pop();
                // Each IChangeCommand will implement how to redo itself
                IsBulkFormChangeInProgress = (command is FormFieldEditCommand formFieldEditCommand && formFieldEditCommand.IsBulkEdit);
                command.Redo();

                UndoStack.Push(command);
                UndoRedoOperationInProgress = false;
                UpdateCanRedo();
                UpdateCanUndo();
                IsBulkFormChangeInProgress = false;
            }
        }

        #endregion

        #region Internal Methods

        private void UpdateCanUndo()
        {
            CanUndo = UndoStack.Count > 0;
        }

        private void UpdateCanRedo()
        {
            CanRedo = RedoStack.Count > 0;
        }

        /// <summary>
        /// Registration is ignored while a command is replaying. Example: after changes A and B,
        /// Undo moves B to the redo stack. Registering C then pushes C and empties the redo stack,
        /// so B can no longer be redone.
        /// </summary>
        internal void RegisterChange(IChangeCommand command)
        {
            if (!this.UndoRedoOperationInProgress)
            {
                UndoStack.Push(command);
                // A new change starts a new branch of history, so any redo entries no longer
                // apply.
                RedoStack.Clear();
                UpdateCanUndo();
                UpdateCanRedo();
            }
        }

        /// <summary>
        /// Empties both stacks. CanUndo and CanRedo become false and raise PropertyChanged only if
        /// they were true.
        /// </summary>
        internal void ClearStacks()
        {
            UndoStack.Clear();
            RedoStack.Clear();
            UpdateCanUndo();
            UpdateCanRedo();
        }

        #endregion
        /// <summary>
        /// Undo will remove the item and place into Redo
        /// </summary>
        internal Stack<IChangeCommand> UndoStack = new Stack<IChangeCommand>();

        /// <summary>
        /// Redo will remove the items and place into Undo
        /// </summary>
        internal Stack<IChangeCommand> RedoStack = new Stack<IChangeCommand>();

    }
}
