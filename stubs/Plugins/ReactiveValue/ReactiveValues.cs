// Replacement for the missing ReactiveValue library: values that tell listeners when they change
// (IntReactiveValue, BoolReactiveValue) or keep a flag of it (the *ChangeCheckableValue types).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ReactiveValue
{
    public class ReactiveValue<T>
    {
        T value_;

        public event Action OnUpdate;

        public ReactiveValue(T value) { value_ = value; }

        public T Value
        {
            get { return value_; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(value_, value))
                    return;
                value_ = value;
                if (OnUpdate != null)
                    OnUpdate();
            }
        }
    }

    public sealed class IntReactiveValue : ReactiveValue<int>
    {
        public IntReactiveValue(int value) : base(value) { }
        public static implicit operator IntReactiveValue(int value) { return new IntReactiveValue(value); }
        public static implicit operator int(IntReactiveValue value) { return value.Value; }
    }

    public sealed class BoolReactiveValue : ReactiveValue<bool>
    {
        public BoolReactiveValue(bool value) : base(value) { }
        public static implicit operator BoolReactiveValue(bool value) { return new BoolReactiveValue(value); }
    }

    public interface IChangeCheckable
    {
        bool IsChanged();
    }

    // isChanged is set when Value changes; the owner clears it (InputSituation, each frame).
    public class ChangeCheckableValue<T> : IChangeCheckable
    {
        T value_;
        public bool isChanged;

        public ChangeCheckableValue(T value) { value_ = value; }

        public T Value
        {
            get { return value_; }
            set
            {
                isChanged |= !EqualityComparer<T>.Default.Equals(value_, value);
                value_ = value;
            }
        }

        public bool IsChanged() { return isChanged; }
    }

    public sealed class BoolChangeCheckableValue : ChangeCheckableValue<bool>
    {
        public BoolChangeCheckableValue(bool value) : base(value) { }
    }

    public sealed class FloatChangeCheckableValue : ChangeCheckableValue<float>
    {
        public FloatChangeCheckableValue(float value) : base(value) { }
    }

    public sealed class Vector2ChangeCheckableValue : ChangeCheckableValue<Vector2>
    {
        public Vector2ChangeCheckableValue(Vector2 value) : base(value) { }
    }
}
