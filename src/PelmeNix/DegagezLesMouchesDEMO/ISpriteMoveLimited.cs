namespace PelmeNix.DegagezLesMouchesDEMO
{
	/// <summary>A sprite that stays inside these limits, in world units.</summary>
	public interface ISpriteMoveLimited
	{
		float minX { get; }
		float maxX { get; }
		float minY { get; }
		float maxY { get; }
	}
}
