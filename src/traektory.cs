/*
 * Models a projectile parabola under gravity 9.81, y(x) = A·x − B·x², from a launch angle in
 * degrees and a speed.
 */
using UnityEngine;

public class traektory
{
    public float alfa;
    public float v;

    public traektory(float alfa, float v)
    {
        this.alfa = alfa * Mathf.PI / 180;
        this.v = v;
    }

    public float A()
    {
        return Mathf.Tan(this.alfa);
    }
    public float B()
    {
        return 9.81f / (2 * Mathf.Pow(this.v,2) * Mathf.Pow(Mathf.Cos(this.alfa), 2));
    }

    public float y(float x)
    {
        return this.A() * x - this.B() * Mathf.Pow(x,2);
    }
    public float x(float y, int n)
    {
        // Inverts y with the quadratic formula; n == 1 takes the plus root.
        return (-this.A() + (n == 1?1:-1)*Mathf.Sqrt(Mathf.Pow(this.A(),2) - 4 * B() * y)) / (-2 * this.B());
    }
}
