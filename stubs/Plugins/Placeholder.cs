// Stand-ins of the third-party Unity plug-ins (filled in later).
namespace BansheeGz.BGSpline.Curve { }
