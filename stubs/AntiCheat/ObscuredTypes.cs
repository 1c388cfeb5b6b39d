// Stand-in for the Anti-Cheat Toolkit's obscured types (CodeStage.AntiCheat.ObscuredTypes): values kept under a per-instance key.
using System;
using CodeStage.AntiCheat.Detectors;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// An int kept as hiddenValue = value XOR key, with key random per instance, beside a plain
    /// copy fakeValue. Reading decrypts hiddenValue; a result that differs from fakeValue means the
    /// value was changed behind its key, and ObscuredCheatingDetector is told. default reads 0.
    /// </summary>
    public struct ObscuredInt
    {
        private int key;
        private int hiddenValue;
        private int fakeValue;

        private ObscuredInt(int value)
        {
            key = Random.Shared.Next();
            hiddenValue = value ^ key;
            fakeValue = value;
        }

        private int Decrypt()
        {
            int value = hiddenValue ^ key;
            if (value != fakeValue)
            {
                ObscuredCheatingDetector.OnCheatingDetected();
            }
            return value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.Decrypt();
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input.Decrypt() + 1);
        }

        public override string ToString()
        {
            return Decrypt().ToString();
        }
    }

    /// <summary>
    /// A float kept as hiddenValue = (bits of the value) XOR key, with key random per instance,
    /// beside a plain copy fakeValue; read and checked as ObscuredInt. default reads 0.
    /// </summary>
    public struct ObscuredFloat
    {
        private int key;
        private int hiddenValue;
        private float fakeValue;

        private ObscuredFloat(float value)
        {
            key = Random.Shared.Next();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ key;
            fakeValue = value;
        }

        private float Decrypt()
        {
            float value = BitConverter.Int32BitsToSingle(hiddenValue ^ key);
            if (!value.Equals(fakeValue))
            {
                ObscuredCheatingDetector.OnCheatingDetected();
            }
            return value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.Decrypt();
        }

        public override string ToString()
        {
            return Decrypt().ToString();
        }
    }
}
