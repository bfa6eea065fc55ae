/*
 * Stores a CMYK color with alpha and converts it to and from a Unity RGB Color.
 */
using UnityEngine;
/// <summary>
/// Black is one minus the brightest RGB channel, and each ink is that channel's shortfall from the
/// brightest divided by it; an all-zero RGB skips the division. Example: RGB (0.5, 0.25, 0) gives K
/// 0.5, C 0, M 0.5, Y 1, which converts back exactly.
/// </summary>
public class CmykColor{public float Cyan,Magenta,Yellow,Black,Alpha;public CmykColor(float cyan,float magenta,float yellow,float black,float alpha){this.Cyan=Mathf.Clamp01(cyan);this.Magenta=Mathf.Clamp01(magenta);this.Yellow=Mathf.Clamp01(yellow);this.Black=Mathf.Clamp01(black);this.Alpha=Mathf.Clamp01(alpha);}public CmykColor(){}public void SetFromRgb12(Color color){float max=Mathf.Max(Mathf.Max(color.r,color.g),color.b);Black=1f-max;if(max==0f){Cyan=Magenta=Yellow=0f;}else{Cyan=(max-color.r)/max;Magenta=(max-color.g)/max;Yellow=(max-color.b)/max;}Alpha=color.a;}public CmykColor(Color color){SetFromRgb12(color);}public Color ToRgbColor18(){return new Color{r=(1f-Cyan)*(1f-Black),g=(1f-Magenta)*(1f-Black),b=(1f-Yellow)*(1f-Black),a=Alpha};}public CmykColor(float cyan,float magenta,float yellow,float black){this.Cyan=Mathf.Clamp01(cyan);this.Magenta=Mathf.Clamp01(magenta);this.Yellow=Mathf.Clamp01(yellow);this.Black=Mathf.Clamp01(black);Alpha=1f;}}
