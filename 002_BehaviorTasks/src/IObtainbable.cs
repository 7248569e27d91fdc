/// <summary>
/// Obtained as soon as the hero touches it (HeroPicker).
/// </summary>
public interface IObtainbable {
	bool Obtain();
}
