// Stand-in for the Behavior Designer asset: shared variables, the values tasks of one tree read and write.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime
{
    public abstract class SharedVariable
    {
        [SerializeField] string name_;

        public string Name { get { return name_; } set { name_ = value; } }

        public abstract void SetValue(object value);
    }

    public abstract class SharedVariable<T> : SharedVariable
    {
        [SerializeField] T value_;

        public T Value { get { return value_; } set { value_ = value; } }

        public override void SetValue(object value) { value_ = (T)value; }
    }

    [Serializable] public class SharedFloat : SharedVariable<float> { public static implicit operator SharedFloat(float value) { return new SharedFloat { Value = value }; } }
    [Serializable] public class SharedInt : SharedVariable<int> { public static implicit operator SharedInt(int value) { return new SharedInt { Value = value }; } }
    [Serializable] public class SharedBool : SharedVariable<bool> { public static implicit operator SharedBool(bool value) { return new SharedBool { Value = value }; } }
    [Serializable] public class SharedString : SharedVariable<string> { public static implicit operator SharedString(string value) { return new SharedString { Value = value }; } }
    [Serializable] public class SharedVector2 : SharedVariable<Vector2> { public static implicit operator SharedVector2(Vector2 value) { return new SharedVector2 { Value = value }; } }
    [Serializable] public class SharedVector3 : SharedVariable<Vector3> { public static implicit operator SharedVector3(Vector3 value) { return new SharedVector3 { Value = value }; } }
    [Serializable] public class SharedObject : SharedVariable<UnityEngine.Object> { public static implicit operator SharedObject(UnityEngine.Object value) { return new SharedObject { Value = value }; } }
    [Serializable] public class SharedGameObject : SharedVariable<GameObject> { public static implicit operator SharedGameObject(GameObject value) { return new SharedGameObject { Value = value }; } }
}
