/*
 * Behavior Designer shared variable wrapping a Message, implicitly convertible from Message.
 */
using System;
using BehaviorDesigner.Runtime;

[Serializable]
public class SharedMessageEnum : SharedVariable<Message>
{
	public static implicit operator SharedMessageEnum(Message value)
	{
		return new SharedMessageEnum {Value = value};
	}
}
