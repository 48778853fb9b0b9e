// Stand-in for the anti-cheat plug-in's ObscuredString: a string held as is, with implicit conversions.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public sealed class ObscuredString
	{
		readonly string value;
		ObscuredString(string value) { this.value = value; }
		public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
		public static implicit operator string(ObscuredString value) => value?.value;
		public override string ToString() => value;
	}
}
