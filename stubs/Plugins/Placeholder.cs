namespace FMODUnity { }
