/*
 * Backs a keypad entry screen that holds a full input string plus eleven single-character display
 * boxes. The command receives a key name from the view. Digit keys append to the string and fill
 * the first empty box, the trim key removes the last text element and its box, and reset clears
 * everything. The box properties are plain auto-properties, so every path ends by raising change
 * notifications for all twelve at once. Set loads a string from outside by splitting it into text
 * elements, and the save key hands control back through the constructor's callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel {
    public class NumberInputModeViewModel : ObservableObject {
        /// <summary>
        /// Callback run by the "SaveKeyPadResult" key; when it is null, that key does nothing.
        /// </summary>
        Action _action;

        public ICommand NavigateCommand { get; set; }

        /// <summary>
        /// The whole entered string. Unlike the boxes it has no cap, so digits typed after the
        /// eleventh are still appended here.
        /// </summary>
        public string KeyPadInputData { get; set; }
        /// <summary>
        /// Boxes 1 to 11 each hold one text element, in entry order. The command and Set reach them
        /// by building the name "KeyPadData" plus a number, so renaming any of them breaks those
        /// lookups.
        /// </summary>
        public string KeyPadData1 { get; set; }
        public string KeyPadData2 { get; set; }
        public string KeyPadData3 { get; set; }
        public string KeyPadData4 { get; set; }
        public string KeyPadData5 { get; set; }
        public string KeyPadData6 { get; set; }
        public string KeyPadData7 { get; set; }
        public string KeyPadData8 { get; set; }
        public string KeyPadData9 { get; set; }
        public string KeyPadData10 { get; set; }
        public string KeyPadData11 { get; set; }

        /// <summary>
        /// Empties the string and all eleven boxes, then sends a notification for each. Used by
        /// reset, by Cleanup and as the first step of Set.
        /// </summary>
        void clearKeyPadInputData() {
            KeyPadInputData = String.Empty;
            KeyPadData1 = String.Empty;
            KeyPadData2 = String.Empty;
            KeyPadData3 = String.Empty;
            KeyPadData4 = String.Empty;
            KeyPadData5 = String.Empty;
            KeyPadData6 = String.Empty;
            KeyPadData7 = String.Empty;
            KeyPadData8 = String.Empty;
            KeyPadData9 = String.Empty;
            KeyPadData10 = String.Empty;
            KeyPadData11 = String.Empty;
            OnPropertyChanged("KeyPadInputData");
            OnPropertyChanged("KeyPadData1");
            OnPropertyChanged("KeyPadData2");
            OnPropertyChanged("KeyPadData3");
            OnPropertyChanged("KeyPadData4");
            OnPropertyChanged("KeyPadData5");
            OnPropertyChanged("KeyPadData6");
            OnPropertyChanged("KeyPadData7");
            OnPropertyChanged("KeyPadData8");
            OnPropertyChanged("KeyPadData9");
            OnPropertyChanged("KeyPadData10");
            OnPropertyChanged("KeyPadData11");
        }

        /// <summary>
        /// The setters raise no events, so the view only sees changes once this runs. It sends
        /// notifications for all twelve properties, whether they changed or not.
        /// </summary>
        void updateKeyPadInputData() {
            OnPropertyChanged("KeyPadInputData");
            OnPropertyChanged("KeyPadData1");
            OnPropertyChanged("KeyPadData2");
            OnPropertyChanged("KeyPadData3");
            OnPropertyChanged("KeyPadData4");
            OnPropertyChanged("KeyPadData5");
            OnPropertyChanged("KeyPadData6");
            OnPropertyChanged("KeyPadData7");
            OnPropertyChanged("KeyPadData8");
            OnPropertyChanged("KeyPadData9");
            OnPropertyChanged("KeyPadData10");
            OnPropertyChanged("KeyPadData11");
        }

        public NumberInputModeViewModel(Action action) {
            _action = action;
            // The key name arrives as the command parameter. Names not matched below change
            // nothing but are still logged at the end.
            NavigateCommand = new Command<string>(async (param) => {
                switch (param) {
                    case "KeyPad0":
                        KeyPadInputData += "0";
                        // Boxes fill left to right and are only emptied from the right, so the
                        // first empty box is the next position. When all eleven are full, the
                        // digit reaches only KeyPadInputData. Example: after "123", boxes 1 to 3
                        // hold 1, 2 and 3, so this digit lands in box 4.
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "0");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad1":
                        KeyPadInputData += "1";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "1");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad2":
                        KeyPadInputData += "2";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "2");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad3":
                        KeyPadInputData += "3";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "3");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad4":
                        KeyPadInputData += "4";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "4");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad5":
                        KeyPadInputData += "5";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "5");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad6":
                        KeyPadInputData += "6";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "6");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad7":
                        KeyPadInputData += "7";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "7");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad8":
                        KeyPadInputData += "8";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "8");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "KeyPad9":
                        KeyPadInputData += "9";
                        for (int i = 1; i <= 11; i++) {
                            if (String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, "9");
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "TrimKeyEnd":
                        if (String.IsNullOrEmpty(KeyPadInputData)) {
                            break;
                        }
                        // Drops the last text element. Strings passed to Set can hold emoji or
                        // surrogate pairs, so one is removed whole, matching the box cleared below.
                        var elementStarts = StringInfo.ParseCombiningCharacters(KeyPadInputData);
                        // The last entry of elementStarts is the start index of the final element,
                        // so cutting there keeps everything before it; "ab" gives starts [0,1] and
                        // leaves "a".
                        KeyPadInputData = KeyPadInputData.Substring(0, elementStarts[elementStarts.Length - 1]);
                        // Scans from the right for the last filled box. The check uses the element
                        // count from before the trim. With 12 or more elements, the removed one
                        // was never shown, so no box is cleared; for example, trimming 12 elements
                        // leaves boxes 1 to 11 as they were.
                        for (int i = 11; i >= 1; i--) {
                            if (elementStarts.Length <= 11 && !String.IsNullOrEmpty((string)this.GetType().GetProperty($"KeyPadData{i.ToString()}").GetValue(this))) {
                                this.GetType().GetProperty($"KeyPadData{i.ToString()}").SetValue(this, String.Empty);
                                break;
                            }
                        }
                        updateKeyPadInputData();
                        break;

                    case "SaveKeyPadResult":
                        // Only invokes the callback. The entered data stays in place for the
                        // caller to read.
                        if (_action != null) {
                            _action();
                        }
                        break;

                    case "ResetKeyPadInput":
                        clearKeyPadInputData();
                        break;
                }
                // Runs after every parameter, known or not.
                System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
            }, (arg) => {
                // Every parameter, including "ExitSelviMex", can always run.
                bool result = true;
                switch (arg) {
                    case "ExitSelviMex":
                        break;
                }
                return result;
            });
        }

        /// <summary>
        /// Leaves the callback and command in place, so the instance can be reused after clearing.
        /// </summary>
        public void Cleanup() {
            clearKeyPadInputData();
        }

        /// <summary>
        /// Replaces the current entry. A null str becomes empty, and only the first eleven text
        /// elements reach the boxes while the full string stays in KeyPadInputData. Example: a
        /// 13-element string fills boxes 1 to 11 with elements 1 to 11. Boxes beyond the element
        /// count stay empty from the clear.
        /// </summary>
        public void Set(string str) {
            clearKeyPadInputData();

            // ユーザー文字列 → 表示行へ反映
            KeyPadInputData = str ?? string.Empty;

            // サロゲート/多文字記号を壊さないように分割
            var parts = GetTextElements(KeyPadInputData).Take(11).ToArray();

            // 画面へ反映: KeyPadData1..11
            for (int i = 0; i < parts.Length; i++) {
                // The ?. skips a missing property instead of throwing. Take caps parts at eleven,
                // so only names 1 to 11 are built.
                GetType().GetProperty($"KeyPadData{i + 1}")?
                         .SetValue(this, parts[i]);
            }

            // 最後にまとめて通知（UI更新）
            updateKeyPadInputData();
        }

        // テキスト要素（絵文字も1つとして扱う）に分割する小ユーティリティ
        private static IEnumerable<string> GetTextElements(string s) {
            // Null or empty input yields no elements, so Set leaves every box empty.
            if (string.IsNullOrEmpty(s)) yield break;
            var e = StringInfo.GetTextElementEnumerator(s);
            while (e.MoveNext()) yield return e.GetTextElement();
        }
    }
}
