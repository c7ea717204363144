using FireDistance;
using FireDistance.BaseClasses;
using Xunit;

/// <summary>
/// The rules under Building.Calculate that load without WPF: the safe-distance search and the
/// critical fluxes of the wall materials.
/// </summary>
public class CalculationTests
{
    // A flux that falls with distance, scaled by the receiver's coefficient as GetQ scales it.
    private static double Flux(double r, double[] args) => 100 / (r * r) * args[0];

    [Fact]
    public void DichotomyFindsTheDistanceWhereTheFluxFallsToTheAllowedValue()
    {
        // Started as Building.GetRmin starts it: from 15 m in 3 m steps, tolerance 0.001.
        double r = 15;
        Assert.True(Utils.Dichotomy(Flux, 2, .001, ref r, 3, .5));
        Assert.Equal(5, r, 2);
    }

    [Fact]
    public void DichotomyReportsFailureWhenNoDistanceGivesTheValue()
    {
        double r = 15;
        Assert.False(Utils.Dichotomy((x, a) => 10 / (1 + x * x), 20, .001, ref r, 3));
        r = 15;
        Assert.False(Utils.Dichotomy((x, a) => 3, 2, .001, ref r, 3));
    }

    [Fact]
    public void QcrIsTheMaterialsOwnValueAndTheUsersOnlyForUserDefined()
    {
        Assert.Equal(15.0, Material.BehindWindow.Qcr(8));
        Assert.Equal(13.9, Material.Wood.Qcr(8));
        Assert.Equal(8, Material.UserDefined.Qcr(8));
    }
}
