/*
 * Easing function shape that maps four float inputs to one float result.
 */
using UnityEngine;

namespace com.branevia.transitions.easing
{
    public delegate  float Transition( float a , float b , float c , float d );
}
