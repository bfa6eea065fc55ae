/// <summary>
/// Holds a colour in CIE L*a*b* form and converts it to and from Unity's sRGB Color through CIE XYZ
/// with the D65 white point. FromRgb undoes the sRGB gamma, multiplies by the sRGB-to-XYZ matrix,
/// divides by the white reference and applies the Lab cube-root curve. ToRgb runs those steps in
/// reverse and clamps each channel to 0..1.
/// </summary>
public class LabColor {
public float Lightness;
public float GreenRed;
public float BlueYellow;
public float Alpha;
public UnityEngine.Color ToRgb()
{
UnityEngine.Matrix4x4 matrix;
// The fourth column keeps w at 1, so the 4x4 product acts as a 3x3 XYZ-to-linear-RGB conversion.
matrix = new UnityEngine.Matrix4x4(); matrix.SetColumn(0,new UnityEngine.Vector4(3.2404542f,-0.969266f,0.0556434f,0)); matrix.SetColumn(1,new UnityEngine.Vector4(-1.5371385f,1.8760108f,-0.2040259f,0)); matrix.SetColumn(2,new UnityEngine.Vector4(-0.4985314f,0.041556f,1.0572252f,0)); matrix.SetColumn(3,new UnityEngine.Vector4(0,0,0,1));
// kappa*epsilon is about 8, the lightness where the cube curve hands over to the linear segment.
float epsilon=0.008856f; float kappa=903.3f;
UnityEngine.Vector4 v;
v = new UnityEngine.Vector4();
// These are f(X), f(Y) and f(Z). For example, L=50 with a=b=0 gives 66/116, about 0.569, for all
// three.
v.w=1f; v.y=(Lightness+16)/116; v.z=v.y-BlueYellow/200; v.x=GreenRed/500+v.y;
// Y is chosen by Lightness rather than by its cube. For example, L=50 exceeds 8, so Y is about
// 0.184.
if (UnityEngine.Mathf.Pow(v.x,3f)>epsilon) {v.x=UnityEngine.Mathf.Pow(v.x,3f);} else {v.x=(116*v.x-16)/kappa;} if (Lightness>(kappa*epsilon)) {v.y=UnityEngine.Mathf.Pow((Lightness+16)/116,3);} else { v.y=Lightness/kappa;}
// 0.4166667 is 1/2.4, the sRGB encoding exponent.
if (UnityEngine.Mathf.Pow(v.z,3f)>epsilon) {v.z=UnityEngine.Mathf.Pow(v.z,3f);} else {v.z=(116*v.z-16)/kappa;} v.x=v.x*0.950456f;v.z=v.z*1.088754f;v=matrix*v;if (v.x<=0.0031308f) {v.x=12.92f*v.x;} else {v.x=1.055f*UnityEngine.Mathf.Pow(v.x,0.4166667f)-0.055f;}
// Lab values outside the sRGB gamut give channels beyond 0..1, hence the clamp.
if (v.y<=0.0031308f) {v.y=12.92f*v.y;} else {v.y=1.055f*UnityEngine.Mathf.Pow(v.y,0.4166667f)-0.055f;} if (v.z<=0.0031308f) {v.z=12.92f*v.z;} else {v.z=1.055f*UnityEngine.Mathf.Pow(v.z,0.4166667f)-0.055f;} return new UnityEngine.Color(){r=UnityEngine.Mathf.Clamp01(v.x),g=UnityEngine.Mathf.Clamp01(v.y),b=UnityEngine.Mathf.Clamp01(v.z),a= Alpha} ;
}
public LabColor(UnityEngine.Color color) {FromRgb(color);}
public LabColor(float lightness,float greenRed,float blueYellow,float alpha)
{
this.Lightness=UnityEngine.Mathf.Clamp(lightness,0,100); this.GreenRed=UnityEngine.Mathf.Clamp(greenRed,-128,127); this.BlueYellow=UnityEngine.Mathf.Clamp(blueYellow,-128,127); this.Alpha=UnityEngine.Mathf.Clamp01(alpha);
}
/// <summary>
/// Every field, including Alpha, stays 0, so ToRgb returns transparent black.
/// </summary>
public LabColor() { }
public LabColor(float lightness,float greenRed,float blueYellow)
{
this.Lightness=UnityEngine.Mathf.Clamp(lightness,0,100); this.GreenRed=UnityEngine.Mathf.Clamp(greenRed,-128,127); this.BlueYellow=UnityEngine.Mathf.Clamp(blueYellow,-128,127); Alpha=1;
}
public void FromRgb(UnityEngine.Color color)
{
UnityEngine.Matrix4x4 matrix;
matrix = new UnityEngine.Matrix4x4(); matrix.SetColumn(0,new UnityEngine.Vector4(0.4124564f,0.2126729f,0.0193339f,0)); matrix.SetColumn(1,new UnityEngine.Vector4(0.3575761f,0.7151522f,0.119192f,0)); matrix.SetColumn(2,new UnityEngine.Vector4(0.1804375f,0.072175f,0.9503041f,0)); matrix.SetColumn(3,new UnityEngine.Vector4(0,0,0,1));
float epsilon=0.008856f; float kappa=903.3f;
// White (1,1,1) maps to X, Y and Z of about 1 after the white division, giving L=100 with a and b
// near 0.
UnityEngine.Vector4 v=(UnityEngine.Vector4)color;if (v.x<=0.04045f) {v.x=v.x/12.92f;} else {v.x=UnityEngine.Mathf.Pow((v.x+0.055f)/1.055f,2.4f);} if (v.y<=0.04045f) {v.y=v.y/12.92f;} else {v.y=UnityEngine.Mathf.Pow((v.y+0.055f)/1.055f,2.4f);} if (v.z<=0.04045f) {v.z=v.z/12.92f;} else {v.z=UnityEngine.Mathf.Pow((v.z+0.055f)/1.055f,2.4f);} v=matrix*v;v.x=v.x/0.950456f;v.z=v.z/1.088754f;if (v.x>epsilon) {v.x=UnityEngine.Mathf.Pow(v.x,0.3333333f);} else {v.x=(kappa*v.x+16)/116;} if (v.y>epsilon) {v.y=UnityEngine.Mathf.Pow(v.y,0.3333333f);} else {v.y=(kappa*v.y+16)/116;} if (v.z>epsilon) {v.z=UnityEngine.Mathf.Pow(v.z,0.3333333f);} else {v.z=(kappa*v.z+16)/116;} Lightness=116*v.y-16;GreenRed=500*(v.x-v.y);BlueYellow=200*(v.y-v.z);Alpha=color.a;}
}
