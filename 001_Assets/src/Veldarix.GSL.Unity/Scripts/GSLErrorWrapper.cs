public class GSLErrorWrapper {
}
