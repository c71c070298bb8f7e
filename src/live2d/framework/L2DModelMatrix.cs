/*
 * Holds a model's base width and height alongside the inherited matrix, so that placement helpers
 * can work from the drawn size, which is base size times current scale. Edge and center alignment
 * translate by the target minus all or half of that size. setWidth and setHeight derive one scale
 * factor from the wanted size and use it negated for Y.
 */
namespace live2d.framework
{
    public class L2DModelMatrix : L2DMatrix44
    {
        private float width;
        private float height;

        public L2DModelMatrix(float w, float h)
        {
            width = w;
            height = h;
        }

        // 座標指定  [0,0] - [w,h]
        public void setPosition(float x, float y)
        {
            translate(x, y);
        }

        public void setCenterPosition(float x, float y)
        {
            // Example: width 400 at scale 0.5 draws 200 wide, so centering on x 100 translates x
            // to 0.
            float draww = width * getScaleX();
            float drawh = height * getScaleY();
            translate(x - draww / 2f, y - drawh / 2f);
        }

        // 上辺にあわせる
        public void top(float y)
        {
            setY(y);
        }

        // 下辺にあわせる
        public void bottom(float y)
        {
            float h = height * getScaleY();
            translateY(y - h);
        }

        // 左辺にあわせる
        public void left(float x)
        {
            setX(x);
        }

        // 右辺にあわせる
        public void right(float x)
        {
            float w = width * getScaleX();
            translateX(x - w);
        }

        // 中心を画面上の指定した位置にあわせる
        public void centerX(float x)
        {
            float w = width * getScaleX();
            translateX(x - (w / 2f));
        }

        // Yの位置をあわせる
        public void centerY(float y)
        {
            float h = height * getScaleY();
            translateY(y - (h / 2f));
        }


        public void setX(float x)
        {
            translateX(x);
        }

        public void setY(float y)
        {
            translateY(y);
        }

        public void setHeight(float h)
        {
            // A base height of 0 gives an infinite or NaN factor, since float division does not
            // throw.
            float scaleX = h / height;
            float scaleY = -scaleX;
            scale(scaleX, scaleY);
        }

        public void setWidth(float w)
        {
            float scaleX = w / width;
            float scaleY = -scaleX;
            scale(scaleX, scaleY);
        }
    }
}
