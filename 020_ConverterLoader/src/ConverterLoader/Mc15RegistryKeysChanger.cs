/*
 * Sets a DWORD value under an HKEY_CURRENT_USER subkey to a wanted number as soon as an instance
 * is built, and puts it back when OnFinalize is called. If the value did not exist before, it is
 * deleted; if it held a different number, that remembered number is written back. Both steps do
 * nothing when the subkey is missing, and they swallow any exception, so callers get no signal of
 * failure.
 */
using Microsoft.Win32;

namespace ConverterLoader
{
    class Mc15RegistryKeysChanger
    {
        private readonly string _keyName;
        private readonly string _valueName;
        private readonly int _wantedValue;
        private int _originalValue;
        /// <summary>
        /// Records whether the value existed before construction, so OnFinalize can choose between
        /// deleting the value and restoring it.
        /// </summary>
        private bool _wasExists;

        public Mc15RegistryKeysChanger(string keyName, string valueName, int wantedValue)
        {
            _keyName = keyName;
            _valueName = valueName;
            _wantedValue = wantedValue;
            _wasExists = false;
            OnInitialize();
        }

        private void OnInitialize()
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(_keyName, true);
                if (rk != null)
                {
                    _wasExists = rk.GetValue(_valueName) != null;
                    if (_wasExists)
                    {
                        _originalValue = (int)rk.GetValue(_valueName);
                        if (_originalValue != _wantedValue)
                        {
                            rk.SetValue(_valueName, _wantedValue, RegistryValueKind.DWord);
                        }
                    }
                    else
                    {
                        _originalValue = _wantedValue;
                        rk.SetValue(_valueName, _wantedValue, RegistryValueKind.DWord);
                    }
                    rk.Close();
                }
            }
            catch (System.Exception)
            {
            }
        }

        public void OnFinalize()
        {
            try
            {
                RegistryKey rk = Registry.CurrentUser.OpenSubKey(_keyName, true);
                if (rk != null)
                {
                    if (!_wasExists)
                    {
                        // Passing false stops DeleteValue from throwing when the value is already
                        // gone.
                        rk.DeleteValue(_valueName, false);
                    }
                    else if (_originalValue != _wantedValue)
                    {
                        rk.SetValue(_valueName, _originalValue, RegistryValueKind.DWord);
                    }
                    rk.Close();
                }
            }
            catch (System.Exception)
            {
            }
        }
    }
}
