/*
 * Wraps a string in a length limit and an optional validator, and provides fixed character sets
 * plus a small device record. Text written through the private Text setter is checked against
 * _MaxLength and the OnValidateText handler, and a rejected value raises TELLERAError. SetString
 * and Append catch that error and show a modal dialog, while OnTextChanged cuts its input to the
 * limit first. The copy constructor and Clone assign the backing fields directly and skip those
 * checks.
 */
using System;
using SELTETIA;
using QuadeTo;
using Properties = QuadeTo.Properties;
using Resources = QuadeTo.Resources;

namespace CaldaTia
{
    public class StructuredText
    {
        private string _validchars = "";
        /// <summary>
        /// As a multicast event, if several handlers are attached, the Text setter acts on the
        /// return value of the last one only.
        /// </summary>
        public event ValidateText OnValidateText;
        public delegate void TextChanged(string Text, bool NextField);
        public delegate bool ValidateText(string Text);

        /// <summary>
        /// With _MaxLength at 0, any non-empty text later assigned through the setter exceeds the
        /// limit, so MaxLength or SetMaxLength has to be raised first.
        /// </summary>
        public StructuredText()
        {
            _validchars = "";
            _Text = new string(Array.Empty<char>());
            _MaxLength = 0;
            _IsValid = true;
        }


        /// <summary>
        /// The validator is subscribed and _MaxLength set before Text is assigned, because the
        /// setter reads both. For example, text "ABCDE" with maxlength 4 throws ERROR_INVALID_SIZE,
        /// and only _validchars has been stored by then.
        /// </summary>
        public StructuredText(string text, uint maxlength, ValidateText onvalidatetext = null, string _validchars = "")
        {
            this._validchars = _validchars;
            if (text.Length <= maxlength)
            {
                if (onvalidatetext != null)
                    OnValidateText += onvalidatetext;
                _MaxLength = maxlength;
                Text = text;
                _IsValid = true;
            }
            else
                throw new TELLERAError(ResultCode.ERROR_INVALID_SIZE, Properties.Resources.ErrorMessage_051, Properties.Resources.ErrorMessage_050);
        }

        public string ValidCharacters
        { get { return _validchars; } set { _validchars = value;  } }

        public uint MaxLength
        {
            get { return _MaxLength; }
            set { _MaxLength = value; }
        }

        public bool IsValid
        {
            get { return _IsValid; }
        }

        /// <summary>
        /// Fields are copied directly instead of through the Text setter, so neither the length
        /// check nor the validator runs again. The same handler delegates end up attached to both
        /// instances.
        /// </summary>
        public StructuredText(StructuredText copy_from)
        {
            if (copy_from.OnValidateText != null)
                OnValidateText += copy_from.OnValidateText;
            _validchars = copy_from.ValidCharacters;
            _MaxLength = copy_from.MaxLength;
            _Text = copy_from.Text;
            _IsValid = copy_from.IsValid;
        }

        /// <summary>
        /// This reads only from clone_from and never from the instance it is called on, so the
        /// result does not depend on the receiver.
        /// </summary>
        public StructuredText Clone(StructuredText clone_from)
        {
            StructuredText st = new StructuredText();

            if (clone_from.OnValidateText != null)
                st.OnValidateText += clone_from.OnValidateText;
            st._validchars = clone_from.ValidCharacters;
            st._MaxLength = clone_from.MaxLength;
            st._Text = clone_from.Text;
            st._IsValid = clone_from.IsValid;
            
            return st;
        }

        public override string ToString()
        {
            return Text;
        }

        public bool IsEmpty
        {
            get { return Text == ""; }
        }

        /// <summary>
        /// On TELLERAError the log entry and dialog are queued on Form1's dispatcher, and the
        /// method returns straight away. With MaxLength 3, "ABCDE" returns "ABC", because the
        /// setter stores the prefix before it throws. A value the validator rejects leaves the
        /// earlier text in place.
        /// </summary>
        public string SetString(string text)
        {
            try
            {
                Text = text;
            }
            catch(TELLERAError err)
            {
                Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Helpers.WriteErrorLog(err, "");
                    new QuadeTo.ModalDialog(err.Message + ": " + text, err.Title);
                }));

            }
            return Text;
        }

        public void SetMaxLength(uint _maxlength)
        {
            _MaxLength = _maxlength;
        }

        public string TrimEnd(params char[] trimChars)
        {
            return Text.TrimEnd(trimChars);
        }

        /// <summary>
        /// The trimmed text is written to this instance through the setter. A second instance with
        /// the same limit, validator and character set is then built from it, so the validator runs
        /// twice.
        /// </summary>
        public StructuredText StructTrimEnd(params char[] trimChars)
        {
            Text = Text.TrimEnd(trimChars);
            return new StructuredText(Text, MaxLength, OnValidateText, _validchars);
        }

        public string SubString(int startIndex, int length)
        {
            return Text.Substring(startIndex, length);
        }

        public string SubString(int startIndex)
        {
            return Text.Substring(startIndex);
        }

        /// <summary>
        /// The concatenated string goes through the setter, so an overlong result is cut to
        /// MaxLength. Unlike SetString, the dialog opens on the calling thread and nothing is
        /// logged. For example, "AB" with limit 3 plus "CD" leaves "ABC".
        /// </summary>
        public string Append(string append)
        {
            try
            {
                Text += append;
            }
            catch (TELLERAError err)
            {
                new QuadeTo.ModalDialog(err.Message, err.Title);
            }
            return Text;
        }

        public int Length
        {
            get { return Text.Length; }
        }

        private string _Text;
        private uint _MaxLength;
        private bool _IsValid = false;
        /// <summary>
        /// A value within the limit is stored only if there is no validator or the validator
        /// returns true. Otherwise ERROR_INVALID_OPTION is thrown and _Text stays unchanged. A
        /// value over the limit has its first _MaxLength characters stored without calling the
        /// validator, and then ERROR_INVALID_SIZE is thrown.
        /// </summary>
        private string Text
        {
            get { return _Text; }
            set
            {
                if (value.Length <= _MaxLength)
                {
                    if (OnValidateText != null) 
                        if(OnValidateText(value))
                        {
                            _Text = value;
                            _IsValid = true;
                        }
                        else
                            throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION, Properties.Resources.ErrorMessage_046 + "|" + value, Properties.Resources.ErrorMessage_047);
                    else
                    {
                        _Text = value;
                        _IsValid = true;
                    }
                }
                else
                {
                    _Text = value.Substring(0, (int)_MaxLength);
                    throw new TELLERAError(ResultCode.ERROR_INVALID_SIZE, Properties.Resources.ErrorMessage_048+value+ Properties.Resources.ErrorMessage_049, Properties.Resources.ErrorMessage_050);
                }
            }
        }

        /// <summary>
        /// The casts to object keep the null checks from calling this operator again. The validator
        /// delegates take no part in the comparison.
        /// </summary>
        public static bool operator ==(StructuredText st1, StructuredText st2)
        {
            if ((object)st1 == null && (object)st2 == null)
            {
                return true;
            }

            // If one is null, but not both, return false.
            if ((object)st1 == null || (object)st2 == null)
            {
                return false;
            }

            return st1.Length == st2.Length && st1.Text == st2.Text && st1.ValidCharacters == st2.ValidCharacters && st1._IsValid == st2._IsValid && st1._MaxLength == st2._MaxLength;
        }

        // Define the is not equal to operator.
        public static bool operator !=(StructuredText st1, StructuredText st2)
        {
            if ((object)st1 == null && (object)st2 == null)
            {
                return false;
            }

            // If one is null, but not both, return true.
            if ((object)st1 == null || (object)st2 == null)
            {
                return true;
            }

            return st1.Length != st2.Length || st1.Text != st2.Text || st1.ValidCharacters != st2.ValidCharacters || st1._IsValid != st2._IsValid || st1._MaxLength != st2._MaxLength;
        }

        public override bool Equals(object obj)
        {
            return true;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        /// <summary>
        /// Its signature matches the TextChanged delegate, and nextfield is not used. Because the
        /// input is cut to _MaxLength first, the size error cannot occur here, but a validator
        /// rejection still throws to the caller. For example, limit 4 and "ABCDEF" sets "ABCD".
        /// </summary>
        public void OnTextChanged(string newtext, bool nextfield)
        {
            if (newtext.Length <= _MaxLength)
                Text = newtext; // okay to call the set
            else
                Text = newtext.Substring(0, (int)_MaxLength);
        }
    }

    /// <summary>
    /// Builds the set as the normal characters followed by the special characters, both taken from
    /// panel resources.
    /// </summary>
    public class ValidCIECharacters
    {
        private readonly string _validchars;

        public ValidCIECharacters()
        {

            string specialchars = Resources.PanelResources.ValidSpecialCharacters;
            string normalchars = Resources.PanelResources.ValidNormalCharacters;
            _validchars = normalchars + specialchars;
        }

        public string ValidChars
        {
            get { return _validchars; }
        }
    }

    /// <summary>
    /// Accepts only the digits 1 to 4.
    /// </summary>
    public class ValidPINCharacters
    {
        private readonly string _validchars;

        public ValidPINCharacters()
        {
            _validchars = "1234";
        }

        public string ValidPINChars
        {
            get { return _validchars; }
        }
    }

    public class ValidExtPINCharacters
    {
        private readonly string _validchars;

        public ValidExtPINCharacters()
        {
            _validchars = "1234567890";
        }

        public string ValidExtPINChars
        {
            get { return _validchars; }
        }
    }

    /// <summary>
    /// Hexadecimal digits in both upper and lower case.
    /// </summary>
    public class ValidIdentCharacters
    {
        private readonly string _validchars;

        public ValidIdentCharacters()
        {
            _validchars = "0123456789ABCDEFabcdef";
        }

        public string ValidIdentChars
        {
            get { return _validchars; }
        }
    }


    public class ValidNumericCharacters
    {
        private readonly string _validchars;

        public ValidNumericCharacters()
        {
            _validchars = "1234567890";
        }

        public string ValidNumericChars
        {
            get { return _validchars; }
        }
    }

    /// <summary>
    /// Holds three public strings with no checks on them, and the parameterless constructor leaves
    /// them null.
    /// </summary>
    public class DeviceDB
    {
        public string Ident;
        public string PanelNotes;
        public string DeviceNotes;

        public DeviceDB() { }

        public DeviceDB(string ident, string panelnotes, string devicenotes)
        {
            Ident = ident;
            PanelNotes = panelnotes;
            DeviceNotes = devicenotes;
        }
    }
}
