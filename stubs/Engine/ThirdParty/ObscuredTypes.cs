// Stand-in for CodeStage.AntiCheat's ObscuredInt, ObscuredFloat and ObscuredBool: each value is
// kept XOR-masked with a random key and converts implicitly to and from its plain type; the numbers
// format as their plain values do (string.Format("{0:#,0}", ...)).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Unlike the Anti-Cheat Toolkit, no fake copy is kept and no cheating is detected; only the
    /// mask hides the value.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IFormattable
    {
        int key;
        int hidden;

        ObscuredInt(int value)
        {
            key = Random.Shared.Next();
            hidden = value ^ key;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.hidden ^ value.key;
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return (int)value + 1;
        }

        public static ObscuredInt operator --(ObscuredInt value)
        {
            return (int)value - 1;
        }

        public override string ToString()
        {
            return ((int)this).ToString();
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return ((int)this).ToString(format, provider);
        }
    }

    [Serializable]
    public struct ObscuredFloat : IFormattable
    {
        int key;
        int hidden;

        ObscuredFloat(float value)
        {
            key = Random.Shared.Next();
            hidden = BitConverter.SingleToInt32Bits(value) ^ key;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return BitConverter.Int32BitsToSingle(value.hidden ^ value.key);
        }

        public override string ToString()
        {
            return ((float)this).ToString();
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return ((float)this).ToString(format, provider);
        }
    }

    [Serializable]
    public struct ObscuredBool
    {
        int key;
        int hidden;

        ObscuredBool(bool value)
        {
            key = Random.Shared.Next();
            hidden = (value ? 1 : 0) ^ key;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return (value.hidden ^ value.key) != 0;
        }

        public override string ToString()
        {
            return ((bool)this).ToString();
        }
    }
}
